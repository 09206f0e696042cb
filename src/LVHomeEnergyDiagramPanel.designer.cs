using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Instruments.LVHomeEnergy
{
	partial class LVHomeEnergyDiagramPanel
	{
        #region Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			pictureDiagram = new RaltaLia.Windows.Forms.LVSmoothImage();
			buttonShowConnections = new System.Windows.Forms.Button();
			labelBigTitle = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureDiagram)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureDiagram
			// 
			this.pictureDiagram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureDiagram.Location = new System.Drawing.Point(MARGIN_LEFT, 74);
			this.pictureDiagram.Name = "pictureDiagram";
			this.pictureDiagram.Size = new System.Drawing.Size(527, 183);
			this.pictureDiagram.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureDiagram.TabIndex = 0;
			this.pictureDiagram.TabStop = false;
			this.pictureDiagram.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.pictureDiagram.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			// 
			// buttonShowConnections
			// 
			this.buttonShowConnections.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buttonShowConnections.AutoSize = true;
			this.buttonShowConnections.Location = new System.Drawing.Point(213, 269);
			this.buttonShowConnections.Name = "buttonShowConnections";
			this.buttonShowConnections.Size = new System.Drawing.Size(125, 23);
			this.buttonShowConnections.TabIndex = 1;
			this.buttonShowConnections.Text = "Show Front Panel";
			this.buttonShowConnections.UseVisualStyleBackColor = true;
			this.buttonShowConnections.Click += new System.EventHandler(this.OnButtonShowConnections);
			// 
			// labelBigTitle
			// 
			this.labelBigTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelBigTitle.BackColor = System.Drawing.Color.White;
			this.labelBigTitle.Font = new System.Drawing.Font("Arial Narrow", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelBigTitle.Location = new System.Drawing.Point(4, 0);
			this.labelBigTitle.Name = "labelBigTitle";
			this.labelBigTitle.Size = new System.Drawing.Size(542, 30);
			this.labelBigTitle.TabIndex = 5;
			this.labelBigTitle.Text = "TITLE\r\n2nd LINE";
			this.labelBigTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// LVHomeEnergyDiagramPanel
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(551, 304);
			this.ControlBox = false;
			this.Controls.Add(this.buttonShowConnections);
			this.Controls.Add(this.labelBigTitle);
			this.Controls.Add(this.pictureDiagram);
			this.DockAreas = global::WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LVHomeEnergyDiagramPanel";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.OnLoad);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnMouseWheel);
			((System.ComponentModel.ISupportInitialize)(this.pictureDiagram)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #endregion
		private RaltaLia.Windows.Forms.LVSmoothImage pictureDiagram;
        private Button buttonShowConnections;
        private Label labelBigTitle;
	}
}
