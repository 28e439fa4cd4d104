namespace Asm09win
{
	partial class frmVersionDialog
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.Button btnVersionOK;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblDock;
		private System.Windows.Forms.Label lblMit;
		private System.Windows.Forms.Label lblSee;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmVersionDialog ) );
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.btnVersionOK = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblDock = new System.Windows.Forms.Label();
			this.lblMit = new System.Windows.Forms.Label();
			this.lblSee = new System.Windows.Forms.Label();
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			resources.ApplyResources( this.lblTitle, "lblTitle" );
			this.lblTitle.Name = "lblTitle";
			// 
			// lblAuthor
			// 
			resources.ApplyResources( this.lblAuthor, "lblAuthor" );
			this.lblAuthor.Name = "lblAuthor";
			// 
			// btnVersionOK
			// 
			resources.ApplyResources( this.btnVersionOK, "btnVersionOK" );
			this.btnVersionOK.Name = "btnVersionOK";
			this.btnVersionOK.UseVisualStyleBackColor = true;
			this.btnVersionOK.Click += new System.EventHandler( this.btnVersionOK_Click );
			// 
			// pictureBox1
			// 
			resources.ApplyResources( this.pictureBox1, "pictureBox1" );
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// lblDock
			// 
			resources.ApplyResources( this.lblDock, "lblDock" );
			this.lblDock.Name = "lblDock";
			// 
			// lblMit
			// 
			resources.ApplyResources( this.lblMit, "lblMit" );
			this.lblMit.Name = "lblMit";
			// 
			// lblSee
			// 
			resources.ApplyResources( this.lblSee, "lblSee" );
			this.lblSee.Name = "lblSee";
			// 
			// frmVersionDialog
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.lblSee );
			this.Controls.Add( this.lblMit );
			this.Controls.Add( this.lblDock );
			this.Controls.Add( this.pictureBox1 );
			this.Controls.Add( this.btnVersionOK );
			this.Controls.Add( this.lblAuthor );
			this.Controls.Add( this.lblTitle );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVersionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.frmVersionDialog_Load );
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
