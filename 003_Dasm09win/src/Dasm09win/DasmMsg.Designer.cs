namespace Dasm09win {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DasmMsg {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DasmMsg() {
        }
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dasm09win.DasmMsg", typeof(DasmMsg).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup に対し
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   アドレス のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        /// <summary>
        ///   すべてのファイル (*.*)|*.* のローカライズされた文字列を検索します。
        /// </summary>
        internal static string AllFiles {
            get {
                return ResourceManager.GetString("AllFiles", resourceCulture);
            }
        }
        /// <summary>
        ///   アセンブリファイル |*.asm のローカライズされた文字列を検索します。
        /// </summary>
        internal static string AsmFiles {
            get {
                return ResourceManager.GetString("AsmFiles", resourceCulture);
            }
        }
        /// <summary>
        ///   自動 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        /// <summary>
        ///   バイナリファイル |*.* のローカライズされた文字列を検索します。
        /// </summary>
        internal static string BinaryFiles {
            get {
                return ResourceManager.GetString("BinaryFiles", resourceCulture);
            }
        }
        /// <summary>
        ///   ORG を に置き換え、開始アドレスのファィル末尾に END を付けます。\nバイナリファイルにも設定情報が付加されます のローカライズされた文字列を検索します。
        /// </summary>
        internal static string BinSetup {
            get {
                return ResourceManager.GetString("BinSetup", resourceCulture);
            }
        }
        /// <summary>
        ///   バイト のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Bytes {
            get {
                return ResourceManager.GetString("Bytes", resourceCulture);
            }
        }
        /// <summary>
        ///   定義ファイル |*.def のローカライズされた文字列を検索します。
        /// </summary>
        internal static string DefFiles {
            get {
                return ResourceManager.GetString("DefFiles", resourceCulture);
            }
        }
        /// <summary>
        ///   エントリー のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Entry {
            get {
                return ResourceManager.GetString("Entry", resourceCulture);
            }
        }
        /// <summary>
        ///   検索 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Find {
            get {
                return ResourceManager.GetString("Find", resourceCulture);
            }
        }
        /// <summary>
        ///   編集を終了しますか? のローカライズされた文字列を検索します。
        /// </summary>
        internal static string FinishEdit {
            get {
                return ResourceManager.GetString("FinishEdit", resourceCulture);
            }
        }
        /// <summary>
        ///   シンボルを取り込む のローカライズされた文字列を検索します。
        /// </summary>
        internal static string ImportSymbols {
            get {
                return ResourceManager.GetString("ImportSymbols", resourceCulture);
            }
        }
        /// <summary>
        ///   不正な値 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string IncorrectValue {
            get {
                return ResourceManager.GetString("IncorrectValue", resourceCulture);
            }
        }
        /// <summary>
        ///   挿入 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Insert {
            get {
                return ResourceManager.GetString("Insert", resourceCulture);
            }
        }
        /// <summary>
        ///   Intel HEX のローカライズされた文字列を検索します。
        /// </summary>
        internal static string IntelHex {
            get {
                return ResourceManager.GetString("IntelHex", resourceCulture);
            }
        }
        /// <summary>
        ///   設定情報を更新しますか? のローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsSaveDef {
            get {
                return ResourceManager.GetString("IsSaveDef", resourceCulture);
            }
        }
        /// <summary>
        ///   ロケーションアドレスが大きすぎます のローカライズされた文字列を検索します。
        /// </summary>
        internal static string LargeAddr {
            get {
                return ResourceManager.GetString("LargeAddr", resourceCulture);
            }
        }
        /// <summary>
        ///   大きすぎるバイナリファイルのロードはできません のローカライズされた文字列を検索します。
        /// </summary>
        internal static string LargeBinary {
            get {
                return ResourceManager.GetString("LargeBinary", resourceCulture);
            }
        }
        /// <summary>
        ///   設定読込 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoadDef {
            get {
                return ResourceManager.GetString("LoadDef", resourceCulture);
            }
        }
        /// <summary>
        ///   Motorola S のローカライズされた文字列を検索します。
        /// </summary>
        internal static string MotS {
            get {
                return ResourceManager.GetString("MotS", resourceCulture);
            }
        }
        /// <summary>
        ///   ラベル名 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        /// <summary>
        ///   バイナリファイルを開く のローカライズされた文字列を検索します。
        /// </summary>
        internal static string OpenBinary {
            get {
                return ResourceManager.GetString("OpenBinary", resourceCulture);
            }
        }
        /// <summary>
        ///   上書してますか? のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Overwrite {
            get {
                return ResourceManager.GetString("Overwrite", resourceCulture);
            }
        }
        /// <summary>
        ///   範囲を選択 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string RangeSelect {
            get {
                return ResourceManager.GetString("RangeSelect", resourceCulture);
            }
        }
        /// <summary>
        ///   この操作でラベルなどの設定情報はクリアされます\nよろしいですか? のローカライズされた文字列を検索します。
        /// </summary>
        internal static string RemoveSettings {
            get {
                return ResourceManager.GetString("RemoveSettings", resourceCulture);
            }
        }
        /// <summary>
        ///   バイナリファイルを作成 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveBinary {
            get {
                return ResourceManager.GetString("SaveBinary", resourceCulture);
            }
        }
        /// <summary>
        ///   設定保存 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveDef {
            get {
                return ResourceManager.GetString("SaveDef", resourceCulture);
            }
        }
        /// <summary>
        ///   ダンプリストを保存 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveDump {
            get {
                return ResourceManager.GetString("SaveDump", resourceCulture);
            }
        }
        /// <summary>
        ///   逆アセンブルリストを保存 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveList {
            get {
                return ResourceManager.GetString("SaveList", resourceCulture);
            }
        }
        /// <summary>
        ///   アドレスを選択 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SelectAddr {
            get {
                return ResourceManager.GetString("SelectAddr", resourceCulture);
            }
        }
        /// <summary>
        ///   バイト値を選択 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string SelectValus {
            get {
                return ResourceManager.GetString("SelectValus", resourceCulture);
            }
        }
        /// <summary>
        ///   テキストファイル |*.txt のローカライズされた文字列を検索します。
        /// </summary>
        internal static string TextFiles {
            get {
                return ResourceManager.GetString("TextFiles", resourceCulture);
            }
        }
        /// <summary>
        ///   ファイル名 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        /// <summary>
        ///   タイプ のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        /// <summary>
        ///   定義されていないシンボルが含まれています のローカライズされた文字列を検索します。
        /// </summary>
        internal static string UndefSymbol {
            get {
                return ResourceManager.GetString("UndefSymbol", resourceCulture);
            }
        }
        /// <summary>
        ///   警告 のローカライズされた文字列を検索します。
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        /// <summary>
        ///   サイズ0のバイナリファイルのロードはできません のローカライズされた文字列を検索します。
        /// </summary>
        internal static string ZeroBinary {
            get {
                return ResourceManager.GetString("ZeroBinary", resourceCulture);
            }
        }
    }
}
