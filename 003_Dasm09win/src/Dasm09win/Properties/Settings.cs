/*
 * Before saving, writes every setting back with its own value so that values that were only read
 * are still stored by the base Save.
 */
namespace Dasm09win.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Mono は読み込んだだけの値を空で保存するため、保存前にすべての値を設定し直す
        /// </summary>
        public override void Save() {
            foreach (global::System.Configuration.SettingsProperty property in Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
