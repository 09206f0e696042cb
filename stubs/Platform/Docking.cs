// Stand-in for the maker's fork of the docking library (namespace WeifenLuo.WinFormsUI.Docking):
// a DockContent is a window embedded in a DockPanel; a document fills the panel, the other states
// dock to an edge in a pane with a caption and a close button.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace WeifenLuo.WinFormsUI.Docking
{
    [Flags]
    public enum DockAreas
    {
        Float = 1,
        DockLeft = 2,
        DockRight = 4,
        DockTop = 8,
        DockBottom = 16,
        Document = 32,
    }

    public enum DockState
    {
        Unknown = 0,
        Float,
        Document,
        DockTop,
        DockLeft,
        DockBottom,
        DockRight,
    }

    public enum DocumentStyle
    {
        DockingMdi = 0,
        DockingWindow,
        DockingSdi,
        SystemMdi,
    }

    #region Skin
    public class TabGradient : DockPanelGradient
    {
        public Color TextColor { get; set; }

        public LinearGradientMode LinearGradientMode { get; set; }
    }

    public class DockPanelGradient
    {
        public Color StartColor { get; set; }

        public Color EndColor { get; set; }
    }

    public class AutoHideStripSkin
    {
        public DockPanelGradient DockStripGradient { get; set; }

        public TabGradient TabGradient { get; set; }
    }

    public class DockPaneStripGradient
    {
        public TabGradient ActiveTabGradient { get; set; }

        public DockPanelGradient DockStripGradient { get; set; }

        public TabGradient InactiveTabGradient { get; set; }
    }

    public class DockPaneStripToolWindowGradient : DockPaneStripGradient
    {
        public TabGradient ActiveCaptionGradient { get; set; }

        public TabGradient InactiveCaptionGradient { get; set; }
    }

    public class DockPaneStripSkin
    {
        public DockPaneStripGradient DocumentGradient { get; set; }

        public DockPaneStripToolWindowGradient ToolWindowGradient { get; set; }
    }

    /// <summary>
    /// Colours of the panel; the pane captions take the tool window's active caption colours.
    /// </summary>
    public class DockPanelSkin
    {
        public AutoHideStripSkin AutoHideStripSkin { get; set; }

        public DockPaneStripSkin DockPaneStripSkin { get; set; }
    }
    #endregion

    /// <summary>
    /// A panel that holds dock contents.
    /// </summary>
    public class DockPanel : Panel
    {
        private double dockRightPortion = 0.25;

        public DockContent ActiveAutoHideContent { get; set; }

        public bool DockTabStatusDocument { get; set; }

        public bool DockTabStatusToolWindow { get; set; }

        public DocumentStyle DocumentStyle { get; set; }

        public DockPanelSkin Skin { get; set; }

        public Color DockBackColor
        {
            get { return this.BackColor; }
            set { this.BackColor = value; }
        }

        /// <summary>
        /// Width of the right-docked contents: pixels when above 1, else a part of the panel.
        /// </summary>
        public double DockRightPortion
        {
            get
            {
                return this.dockRightPortion;
            }
            set
            {
                this.dockRightPortion = value;
                foreach (Control control in this.Controls)
                {
                    if (control is DockPane && control.Dock == DockStyle.Right)
                    {
                        control.Width = this.RightWidth;
                    }
                }
            }
        }

        private int RightWidth
        {
            get { return (int)(this.dockRightPortion > 1 ? this.dockRightPortion : this.Width * this.dockRightPortion); }
        }

        internal void Add(DockContent content, DockState state)
        {
            content.TopLevel = false;
            content.FormBorderStyle = FormBorderStyle.None;
            content.Dock = DockStyle.Fill;
            if (state == DockState.Document)
            {
                this.Controls.Add(content);
                content.BringToFront();
            }
            else
            {
                // Every state other than Document, DockLeft, DockTop and DockBottom, Float
                // included, docks to the right edge here, and DockAreas is never checked; the
                // docking library floats a Float window and only lets a content go where its
                // DockAreas allow.
                DockStyle edge = state == DockState.DockLeft ? DockStyle.Left
                    : state == DockState.DockTop ? DockStyle.Top
                    : state == DockState.DockBottom ? DockStyle.Bottom : DockStyle.Right;
                DockPane pane = new DockPane(content, this.Skin);
                pane.Dock = edge;
                // Every edge takes the width from the right portion in this stub, whereas the
                // docking library keeps separate left, top, bottom and right portions.
                pane.Width = this.RightWidth;
                Splitter splitter = new Splitter();
                splitter.Dock = edge;
                pane.Splitter = splitter;
                this.Controls.Add(splitter);
                this.Controls.Add(pane);
                splitter.SendToBack();
                pane.SendToBack();
            }
            content.Visible = true;
        }
    }

    /// <summary>
    /// An edge of a DockPanel: the content's TabText as caption, a close button, and the content.
    /// </summary>
    internal class DockPane : Panel
    {
        private Label caption = new Label();

        public DockPane(DockContent content, DockPanelSkin skin)
        {
            Panel header = new Panel();
            Button close = new Button();
            close.Text = "x";
            close.Dock = DockStyle.Right;
            close.Width = 20;
            close.FlatStyle = FlatStyle.Flat;
            close.Padding = new Padding(0);
            close.Font = new Font(FontFamily.GenericSansSerif, 7f);
            close.Click += delegate { content.RequestClose(); };
            this.caption.Dock = DockStyle.Fill;
            this.caption.TextAlign = ContentAlignment.MiddleLeft;
            header.Dock = DockStyle.Top;
            header.Height = 20;
            header.BackColor = SystemColors.GradientActiveCaption;
            if (skin != null && skin.DockPaneStripSkin != null && skin.DockPaneStripSkin.ToolWindowGradient != null
                && skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient != null)
            {
                header.BackColor = skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.StartColor;
                this.caption.ForeColor = skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.TextColor;
            }
            header.Controls.Add(this.caption);
            header.Controls.Add(close);
            this.Controls.Add(content);
            this.Controls.Add(header);
            content.Pane = this;
            this.Caption = content.TabText;
        }

        public Splitter Splitter { get; set; }

        public string Caption
        {
            set { this.caption.Text = value; }
        }

        public void ShowPane(bool visible)
        {
            this.Visible = visible;
            this.Splitter.Visible = visible;
        }
    }

    /// <summary>
    /// A window shown in a DockPanel. It follows the application language: OnTranslate runs when
    /// it loads and after each new language.
    /// </summary>
    public class DockContent : Form
    {
        protected HelpProvider mHelpProvider = new HelpProvider();
        private string tabText;

        public DockContent()
        {
            LVLanguage.Follow(this, new EventHandler(this.OnTranslate));
        }

        public DockAreas DockAreas { get; set; }

        public DockState ShowHint { get; set; }

        public bool AllowEndUserDocking { get; set; }

        public bool CloseButton { get; set; }

        public string TabText
        {
            get
            {
                return this.tabText == null ? this.Text : this.tabText;
            }
            set
            {
                this.tabText = value;
                if (this.Pane != null)
                {
                    this.Pane.Caption = value;
                }
            }
        }

        /// <summary>
        /// Hidden: not shown in its panel.
        /// </summary>
        public bool IsHidden
        {
            get { return this.Pane != null ? !this.Pane.Visible : !this.Visible; }
        }

        internal DockPane Pane { get; set; }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            dockPanel.Add(this, dockState);
        }

        public new void Show()
        {
            if (this.Pane != null)
            {
                this.Pane.ShowPane(true);
            }
            this.Visible = true;
        }

        public new void Hide()
        {
            if (this.Pane != null)
            {
                this.Pane.ShowPane(false);
            }
            else
            {
                this.Visible = false;
            }
        }

        /// <summary>
        /// Brings the content to the front of its panel.
        /// </summary>
        public new void Activate()
        {
            // Only brings the form forward here; the docking library's Activate also makes it the
            // panel's active content and gives it focus.
            this.BringToFront();
        }

        public virtual void OnTranslate(object sender, EventArgs e)
        {
            LVLanguage.ApplyTranslationIDs(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.OnTranslate(this, e);
        }

        /// <summary>
        /// The close button of the pane: the content may cancel, else it is hidden.
        /// </summary>
        internal void RequestClose()
        {
            // The close button here always hides the content unless FormClosing cancels; in the
            // docking library it closes the form unless HideOnClose is set.
            FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
            this.OnFormClosing(e);
            if (!e.Cancel)
            {
                this.Hide();
            }
        }
    }
}
