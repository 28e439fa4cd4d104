namespace Asm09win
{
    partial class frmDockTree
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDockTree));
            this.treeMain = new System.Windows.Forms.TreeView();
            this.ctxTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxAddFile = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxClose = new System.Windows.Forms.ToolStripMenuItem();
            this.imgTree = new System.Windows.Forms.ImageList(this.components);
            this.ctxTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeMain
            // 
            this.treeMain.ContextMenuStrip = this.ctxTree;
            resources.ApplyResources(this.treeMain, "treeMain");
            this.treeMain.FullRowSelect = true;
            this.treeMain.HideSelection = false;
            this.treeMain.ImageList = this.imgTree;
            this.treeMain.Name = "treeMain";
            this.treeMain.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeMain_NodeMouseClick);
            this.treeMain.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeMain_NodeMouseDoubleClick);
            this.treeMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeMain_KeyDown);
            // 
            // ctxTree
            // 
            this.ctxTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxAddFile,
            this.ctxClose});
            this.ctxTree.Name = "ctxTree";
            resources.ApplyResources(this.ctxTree, "ctxTree");
            // 
            // ctxAddFile
            // 
            this.ctxAddFile.Name = "ctxAddFile";
            resources.ApplyResources(this.ctxAddFile, "ctxAddFile");
            this.ctxAddFile.Click += new System.EventHandler(this.ctxAddFile_Click);
            // 
            // ctxClose
            // 
            this.ctxClose.Name = "ctxClose";
            resources.ApplyResources(this.ctxClose, "ctxClose");
            this.ctxClose.Click += new System.EventHandler(this.ctxClose_Click);
            // 
            // imgTree
            // 
            this.imgTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgTree.ImageStream")));
            this.imgTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imgTree.Images.SetKeyName(0, "Document_16x.ico");
            // 
            // frmDockTree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeMain);
            this.Name = "frmDockTree";
            this.ctxTree.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
