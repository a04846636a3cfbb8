using System;
using System.Drawing;
using System.Windows.Forms;
using TextToSpeech.Properties;

namespace TextToSpeech
{
    partial class MainForm1
    {
        private System.ComponentModel.IContainer? components = null;
        private Panel pnlTop;
        private Panel pnlTopRight;
        private Panel pnlTopLeft;
        private PictureBox pictureBox1;
        private Panel pnlTopBorder;
        private Panel pnlLeft;
        private Panel pnlNavigation;
        private Panel pnlOffer;
        private PictureBox pbOffer;
        private Label lblOffer;
        private Panel pnlHelp;
        private PictureBox pbHelp;
        private Label lblHelp;
        private Panel pnlHistory;
        private PictureBox pbHistory;
        private Label lblHistory;
        private Panel pnlUtility;
        private PictureBox pbUtility;
        private Label lblUtility;
        private Panel pnlDubbing;
        private PictureBox pbDubbing;
        private Label lblDubbing;
        private Panel pnlDownloadVideo;
        private PictureBox pbDownloadVideo;
        private Label lblDownloadVideo;
        private Panel pnlSpeechText;
        private PictureBox pbSpeechText;
        private Label lblSpeechText;
        private Panel pnlVoice;
        private PictureBox pbVoice;
        private Label lblVoice;
        private Panel pnlSpeech;
        private PictureBox pbSpeech;
        private Label lblSpeech;
        private Label lblStatus;
        private Button btnExitApp;
        private Panel pnlLeftBorder;
        private Panel flpMain;
        private Panel pnlBottom;
        internal LinkLabel lnklblGoPro;
        internal PictureBox pbGoPro;
        private LinkLabel lnkLblHelpAbout;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip trayContextMenu;
        private Label lblNavCreate;
        private Label lblNavVideo;
        private Label lblNavTools;
        private Label lblPageTitle;
        private Label lblPageBadge;
        private Button btnBookDemo;

        /// <summary>
        /// Adds WS_EX_COMPOSITED so the whole window is painted double-buffered.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        public void ShowAndMaximize()
        {
            if (!Visible) Show();
            if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
            if (WindowState != FormWindowState.Maximized) WindowState = FormWindowState.Maximized;
            Activate();
            BringToFront();
        }

        /// <summary>
        /// Ensures the form is maximized once it is shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.WindowState != FormWindowState.Maximized)
                this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// When this WinForms form is activated, re-activates any visible WPF windows
        /// of the current WPF Application.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            try
            {
                var app = System.Windows.Application.Current;
                if (app?.Windows == null) return;
                foreach (System.Windows.Window w in app.Windows)
                {
                    if (w.IsVisible) w.Activate();
                }
            }
            catch { }
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm1));
            this.pnlTop = new Panel();
            this.pnlTopRight = new Panel();
            this.btnBookDemo = new Button();
            this.pnlTopLeft = new Panel();
            this.pictureBox1 = new PictureBox();
            this.lblPageTitle = new Label();
            this.lblPageBadge = new Label();
            this.pnlTopBorder = new Panel();
            this.pnlLeft = new Panel();
            this.pnlNavigation = new Panel();
            this.lblNavCreate = new Label();
            this.lblNavVideo = new Label();
            this.lblNavTools = new Label();
            this.pnlOffer = new Panel();
            this.pbOffer = new PictureBox();
            this.lblOffer = new Label();
            this.pnlHelp = new Panel();
            this.pbHelp = new PictureBox();
            this.lblHelp = new Label();
            this.pnlHistory = new Panel();
            this.pbHistory = new PictureBox();
            this.lblHistory = new Label();
            this.pnlUtility = new Panel();
            this.pbUtility = new PictureBox();
            this.lblUtility = new Label();
            this.pnlDubbing = new Panel();
            this.pbDubbing = new PictureBox();
            this.lblDubbing = new Label();
            this.pnlDownloadVideo = new Panel();
            this.pbDownloadVideo = new PictureBox();
            this.lblDownloadVideo = new Label();
            this.pnlSpeechText = new Panel();
            this.pbSpeechText = new PictureBox();
            this.lblSpeechText = new Label();
            this.pnlVoice = new Panel();
            this.pbVoice = new PictureBox();
            this.lblVoice = new Label();
            this.pnlSpeech = new Panel();
            this.pbSpeech = new PictureBox();
            this.lblSpeech = new Label();
            this.lblStatus = new Label();
            this.btnExitApp = new Button();
            this.pnlLeftBorder = new Panel();
            this.flpMain = new Panel();
            this.pnlBottom = new Panel();
            this.lnklblGoPro = new LinkLabel();
            this.pbGoPro = new PictureBox();
            this.lnkLblHelpAbout = new LinkLabel();
            this.pnlTop.SuspendLayout();
            this.pnlTopRight.SuspendLayout();
            this.pnlTopLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            this.pnlLeft.SuspendLayout();
            this.pnlNavigation.SuspendLayout();
            this.pnlOffer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbOffer).BeginInit();
            this.pnlHelp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbHelp).BeginInit();
            this.pnlHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbHistory).BeginInit();
            this.pnlUtility.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbUtility).BeginInit();
            this.pnlDubbing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbDubbing).BeginInit();
            this.pnlDownloadVideo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbDownloadVideo).BeginInit();
            this.pnlSpeechText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbSpeechText).BeginInit();
            this.pnlVoice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbVoice).BeginInit();
            this.pnlSpeech.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbSpeech).BeginInit();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbGoPro).BeginInit();
            this.SuspendLayout();
            //
            // pnlTop
            //
            this.pnlTop.BackColor = AppTheme.Surface;
            this.pnlTop.Controls.Add(this.pnlTopRight);
            this.pnlTop.Controls.Add(this.pnlTopLeft);
            this.pnlTop.Controls.Add(this.pnlTopBorder);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Padding = new Padding(15, 10, 15, 0);
            this.pnlTop.Size = new Size(1000, 70);
            this.pnlTop.TabIndex = 0;
            //
            // pnlTopRight — holds Book Demo CTA, right-dock
            //
            this.pnlTopRight.Controls.Add(this.btnBookDemo);
            this.pnlTopRight.Dock = DockStyle.Right;
            this.pnlTopRight.Location = new Point(685, 10);
            this.pnlTopRight.Padding = new Padding(0, 8, 0, 0);
            this.pnlTopRight.Size = new Size(300, 59);
            this.pnlTopRight.Name = "pnlTopRight";
            this.pnlTopRight.TabIndex = 2;
            //
            // btnBookDemo — primary CTA
            //
            this.btnBookDemo.Text = "Book FREE Demo";
            this.btnBookDemo.FlatStyle = FlatStyle.Flat;
            this.btnBookDemo.FlatAppearance.BorderSize = 0;
            this.btnBookDemo.BackColor = AppTheme.PrimaryLight;
            this.btnBookDemo.ForeColor = AppTheme.Primary;
            this.btnBookDemo.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnBookDemo.Cursor = Cursors.Hand;
            this.btnBookDemo.Dock = DockStyle.Right;
            this.btnBookDemo.Size = new Size(140, 36);
            this.btnBookDemo.Padding = new Padding(10, 5, 10, 5);
            this.btnBookDemo.Name = "btnBookDemo";
            this.btnBookDemo.TabIndex = 1;
            this.btnBookDemo.Click += new System.EventHandler(this.btnBookDemo_Click);
            //
            // pnlTopLeft — Logo + page title, left dock
            //
            this.pnlTopLeft.Controls.Add(this.lblPageBadge);
            this.pnlTopLeft.Controls.Add(this.lblPageTitle);
            this.pnlTopLeft.Controls.Add(this.pictureBox1);
            this.pnlTopLeft.Dock = DockStyle.Left;
            this.pnlTopLeft.Location = new Point(15, 10);
            this.pnlTopLeft.Size = new Size(400, 59);
            this.pnlTopLeft.Padding = new Padding(0, 8, 0, 8);
            this.pnlTopLeft.Name = "pnlTopLeft";
            this.pnlTopLeft.TabIndex = 1;
            //
            // pictureBox1 — logo icon
            //
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Dock = DockStyle.Left;
            this.pictureBox1.Image = Resources.AppIcon;
            this.pictureBox1.Location = new Point(0, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(40, 40);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            //
            // lblPageTitle
            //
            this.lblPageTitle.Text = "Text to Speech";
            this.lblPageTitle.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblPageTitle.ForeColor = AppTheme.TextPrimary;
            this.lblPageTitle.AutoSize = true;
            this.lblPageTitle.Dock = DockStyle.Left;
            this.lblPageTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPageTitle.Padding = new Padding(8, 0, 0, 0);
            this.lblPageTitle.Name = "lblPageTitle";
            //
            // lblPageBadge — page badge
            //
            this.lblPageBadge.Text = "AI Powered";
            this.lblPageBadge.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblPageBadge.ForeColor = AppTheme.Primary;
            this.lblPageBadge.BackColor = AppTheme.PrimaryLight;
            this.lblPageBadge.AutoSize = true;
            this.lblPageBadge.Dock = DockStyle.Left;
            this.lblPageBadge.TextAlign = ContentAlignment.MiddleCenter;
            this.lblPageBadge.Padding = new Padding(8, 4, 8, 4);
            this.lblPageBadge.Margin = new Padding(8, 0, 0, 0);
            this.lblPageBadge.Name = "lblPageBadge";
            //
            // pnlTopBorder — only bottom border under Top panel
            //
            this.pnlTopBorder.BackColor = AppTheme.Border;
            this.pnlTopBorder.Dock = DockStyle.Bottom;
            this.pnlTopBorder.Location = new Point(15, 69);
            this.pnlTopBorder.Name = "pnlTopBorder";
            this.pnlTopBorder.Size = new Size(970, 1);
            this.pnlTopBorder.TabIndex = 0;
            //
            // pnlLeft — SIDEBAR
            //
            this.pnlLeft.BackColor = AppTheme.NavBackground;
            this.pnlLeft.Controls.Add(this.pnlNavigation);
            this.pnlLeft.Controls.Add(this.btnExitApp);
            this.pnlLeft.Controls.Add(this.lblStatus);
            this.pnlLeft.Controls.Add(this.pnlLeftBorder);
            this.pnlLeft.Dock = DockStyle.Left;
            this.pnlLeft.Location = new Point(0, 70);
            this.pnlLeft.Size = new Size(220, 530);
            this.pnlLeft.Padding = new Padding(0, 0, 0, 8);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.TabIndex = 1;
            //
            // pnlNavigation
            //
            this.pnlNavigation.AutoScroll = true;
            this.pnlNavigation.Controls.Add(this.pnlOffer);
            this.pnlNavigation.Controls.Add(this.pnlHistory);
            this.pnlNavigation.Controls.Add(this.lblNavTools);
            this.pnlNavigation.Controls.Add(this.pnlDownloadVideo);
            this.pnlNavigation.Controls.Add(this.pnlDubbing);
            this.pnlNavigation.Controls.Add(this.lblNavVideo);
            this.pnlNavigation.Controls.Add(this.pnlSpeechText);
            this.pnlNavigation.Controls.Add(this.pnlVoice);
            this.pnlNavigation.Controls.Add(this.pnlSpeech);
            this.pnlNavigation.Controls.Add(this.lblNavCreate);
            this.pnlNavigation.Dock = DockStyle.Fill;
            this.pnlNavigation.Location = new Point(0, 0);
            this.pnlNavigation.Name = "pnlNavigation";
            this.pnlNavigation.Padding = new Padding(12, 15, 12, 15);
            this.pnlNavigation.Size = new Size(219, 482);
            this.pnlNavigation.TabIndex = 2;
            //
            // pnlOffer
            //
            this.pnlOffer.BackColor = AppTheme.NavBackground;
            this.pnlOffer.Controls.Add(this.pbOffer);
            this.pnlOffer.Controls.Add(this.lblOffer);
            this.pnlOffer.Cursor = Cursors.Hand;
            this.pnlOffer.Dock = DockStyle.Top;
            this.pnlOffer.Location = new Point(12, 399);
            this.pnlOffer.Margin = new Padding(0, 0, 0, 2);
            this.pnlOffer.Name = "pnlOffer";
            this.pnlOffer.Padding = new Padding(12, 10, 12, 10);
            this.pnlOffer.Size = new Size(195, 48);
            this.pnlOffer.TabIndex = 8;
            this.pnlOffer.Tag = "offer";
            this.pnlOffer.Click += new System.EventHandler(this.navItem_Click);
            this.pnlOffer.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlOffer.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbOffer
            //
            this.pbOffer.Image = Resources.navTextToSpeechInactive;
            this.pbOffer.Location = new Point(12, 10);
            this.pbOffer.Name = "pbOffer";
            this.pbOffer.Size = new Size(24, 24);
            this.pbOffer.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbOffer.TabIndex = 1;
            this.pbOffer.TabStop = false;
            this.pbOffer.Tag = "offer";
            this.pbOffer.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblOffer
            //
            this.lblOffer.AutoSize = true;
            this.lblOffer.Font = AppTheme.FontNav;
            this.lblOffer.ForeColor = AppTheme.NavInactiveFore;
            this.lblOffer.Location = new Point(45, 12);
            this.lblOffer.Name = "lblOffer";
            this.lblOffer.Size = new Size(124, 20);
            this.lblOffer.TabIndex = 0;
            this.lblOffer.Tag = "offer";
            this.lblOffer.Text = "Get 9 Hrs FREE";
            this.lblOffer.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlHelp
            //
            this.pnlHelp.BackColor = AppTheme.NavBackground;
            this.pnlHelp.Controls.Add(this.pbHelp);
            this.pnlHelp.Controls.Add(this.lblHelp);
            this.pnlHelp.Cursor = Cursors.Hand;
            this.pnlHelp.Dock = DockStyle.Top;
            this.pnlHelp.Location = new Point(12, 351);
            this.pnlHelp.Margin = new Padding(0, 0, 0, 2);
            this.pnlHelp.Name = "pnlHelp";
            this.pnlHelp.Padding = new Padding(12, 10, 12, 10);
            this.pnlHelp.Size = new Size(195, 48);
            this.pnlHelp.TabIndex = 7;
            this.pnlHelp.Tag = "help";
            this.pnlHelp.Visible = false;
            this.pnlHelp.Click += new System.EventHandler(this.navItem_Click);
            this.pnlHelp.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlHelp.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbHelp
            //
            this.pbHelp.Image = Resources.navHistoryInactive;
            this.pbHelp.Location = new Point(12, 10);
            this.pbHelp.Name = "pbHelp";
            this.pbHelp.Size = new Size(24, 24);
            this.pbHelp.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbHelp.TabIndex = 1;
            this.pbHelp.TabStop = false;
            this.pbHelp.Tag = "help";
            this.pbHelp.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblHelp
            //
            this.lblHelp.AutoSize = true;
            this.lblHelp.Font = AppTheme.FontNav;
            this.lblHelp.ForeColor = AppTheme.NavInactiveFore;
            this.lblHelp.Location = new Point(45, 12);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new Size(41, 20);
            this.lblHelp.TabIndex = 0;
            this.lblHelp.Tag = "help";
            this.lblHelp.Text = "Help";
            this.lblHelp.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlHistory
            //
            this.pnlHistory.BackColor = AppTheme.NavBackground;
            this.pnlHistory.Controls.Add(this.pbHistory);
            this.pnlHistory.Controls.Add(this.lblHistory);
            this.pnlHistory.Cursor = Cursors.Hand;
            this.pnlHistory.Dock = DockStyle.Top;
            this.pnlHistory.Location = new Point(12, 303);
            this.pnlHistory.Margin = new Padding(0, 0, 0, 2);
            this.pnlHistory.Name = "pnlHistory";
            this.pnlHistory.Padding = new Padding(12, 10, 12, 10);
            this.pnlHistory.Size = new Size(195, 48);
            this.pnlHistory.TabIndex = 6;
            this.pnlHistory.Tag = "history";
            this.pnlHistory.Click += new System.EventHandler(this.navItem_Click);
            this.pnlHistory.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlHistory.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbHistory
            //
            this.pbHistory.Image = Resources.navHistoryInactive;
            this.pbHistory.Location = new Point(12, 10);
            this.pbHistory.Name = "pbHistory";
            this.pbHistory.Size = new Size(24, 24);
            this.pbHistory.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbHistory.TabIndex = 1;
            this.pbHistory.TabStop = false;
            this.pbHistory.Tag = "history";
            this.pbHistory.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblHistory
            //
            this.lblHistory.AutoSize = true;
            this.lblHistory.Font = AppTheme.FontNav;
            this.lblHistory.ForeColor = AppTheme.NavInactiveFore;
            this.lblHistory.Location = new Point(45, 12);
            this.lblHistory.Name = "lblHistory";
            this.lblHistory.Size = new Size(56, 20);
            this.lblHistory.TabIndex = 0;
            this.lblHistory.Tag = "history";
            this.lblHistory.Text = "History";
            this.lblHistory.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlUtility
            //
            this.pnlUtility.BackColor = AppTheme.NavBackground;
            this.pnlUtility.Controls.Add(this.pbUtility);
            this.pnlUtility.Controls.Add(this.lblUtility);
            this.pnlUtility.Cursor = Cursors.Hand;
            this.pnlUtility.Dock = DockStyle.Top;
            this.pnlUtility.Location = new Point(12, 207);
            this.pnlUtility.Margin = new Padding(0, 0, 0, 2);
            this.pnlUtility.Name = "pnlUtility";
            this.pnlUtility.Padding = new Padding(12, 10, 12, 10);
            this.pnlUtility.Size = new Size(195, 48);
            this.pnlUtility.TabIndex = 4;
            this.pnlUtility.Tag = "utility";
            this.pnlUtility.Click += new System.EventHandler(this.navItem_Click);
            this.pnlUtility.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlUtility.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbUtility
            //
            this.pbUtility.Image = Resources.navUtilityInactive;
            this.pbUtility.Location = new Point(12, 10);
            this.pbUtility.Name = "pbUtility";
            this.pbUtility.Size = new Size(24, 24);
            this.pbUtility.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbUtility.TabIndex = 1;
            this.pbUtility.TabStop = false;
            this.pbUtility.Tag = "utility";
            this.pbUtility.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblUtility
            //
            this.lblUtility.AutoSize = true;
            this.lblUtility.Font = AppTheme.FontNav;
            this.lblUtility.ForeColor = AppTheme.NavInactiveFore;
            this.lblUtility.Location = new Point(45, 12);
            this.lblUtility.Name = "lblUtility";
            this.lblUtility.Size = new Size(48, 20);
            this.lblUtility.TabIndex = 0;
            this.lblUtility.Tag = "utility";
            this.lblUtility.Text = "Utility";
            this.lblUtility.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlDubbing
            //
            this.pnlDubbing.BackColor = AppTheme.NavBackground;
            this.pnlDubbing.Controls.Add(this.pbDubbing);
            this.pnlDubbing.Controls.Add(this.lblDubbing);
            this.pnlDubbing.Cursor = Cursors.Hand;
            this.pnlDubbing.Dock = DockStyle.Top;
            this.pnlDubbing.Location = new Point(12, 159);
            this.pnlDubbing.Margin = new Padding(0, 0, 0, 2);
            this.pnlDubbing.Name = "pnlDubbing";
            this.pnlDubbing.Padding = new Padding(12, 10, 12, 10);
            this.pnlDubbing.Size = new Size(195, 48);
            this.pnlDubbing.TabIndex = 3;
            this.pnlDubbing.Tag = "dubbing";
            this.pnlDubbing.Click += new System.EventHandler(this.navItem_Click);
            this.pnlDubbing.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlDubbing.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbDubbing
            //
            this.pbDubbing.Image = Resources.navDubbingInactive;
            this.pbDubbing.Location = new Point(12, 10);
            this.pbDubbing.Name = "pbDubbing";
            this.pbDubbing.Size = new Size(24, 24);
            this.pbDubbing.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbDubbing.TabIndex = 1;
            this.pbDubbing.TabStop = false;
            this.pbDubbing.Tag = "dubbing";
            this.pbDubbing.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblDubbing
            //
            this.lblDubbing.AutoSize = true;
            this.lblDubbing.Font = AppTheme.FontNav;
            this.lblDubbing.ForeColor = AppTheme.NavInactiveFore;
            this.lblDubbing.Location = new Point(45, 12);
            this.lblDubbing.Name = "lblDubbing";
            this.lblDubbing.Size = new Size(119, 20);
            this.lblDubbing.TabIndex = 0;
            this.lblDubbing.Tag = "dubbing";
            this.lblDubbing.Text = "Dub Video";
            this.lblDubbing.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlDownloadVideo
            //
            this.pnlDownloadVideo.BackColor = AppTheme.NavBackground;
            this.pnlDownloadVideo.Controls.Add(this.pbDownloadVideo);
            this.pnlDownloadVideo.Controls.Add(this.lblDownloadVideo);
            this.pnlDownloadVideo.Cursor = Cursors.Hand;
            this.pnlDownloadVideo.Dock = DockStyle.Top;
            this.pnlDownloadVideo.Location = new Point(12, 207);
            this.pnlDownloadVideo.Margin = new Padding(0, 0, 0, 2);
            this.pnlDownloadVideo.Name = "pnlDownloadVideo";
            this.pnlDownloadVideo.Padding = new Padding(12, 10, 12, 10);
            this.pnlDownloadVideo.Size = new Size(195, 48);
            this.pnlDownloadVideo.TabIndex = 9;
            this.pnlDownloadVideo.Tag = "downloadvideo";
            this.pnlDownloadVideo.Click += new System.EventHandler(this.navItem_Click);
            this.pnlDownloadVideo.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlDownloadVideo.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbDownloadVideo
            //
            this.pbDownloadVideo.Image = Resources.navDownloadInactive;
            this.pbDownloadVideo.Location = new Point(12, 10);
            this.pbDownloadVideo.Name = "pbDownloadVideo";
            this.pbDownloadVideo.Size = new Size(24, 24);
            this.pbDownloadVideo.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbDownloadVideo.TabIndex = 1;
            this.pbDownloadVideo.TabStop = false;
            this.pbDownloadVideo.Tag = "downloadvideo";
            this.pbDownloadVideo.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblDownloadVideo
            //
            this.lblDownloadVideo.AutoSize = true;
            this.lblDownloadVideo.Font = AppTheme.FontNav;
            this.lblDownloadVideo.ForeColor = AppTheme.NavInactiveFore;
            this.lblDownloadVideo.Location = new Point(45, 12);
            this.lblDownloadVideo.Name = "lblDownloadVideo";
            this.lblDownloadVideo.Size = new Size(119, 20);
            this.lblDownloadVideo.TabIndex = 0;
            this.lblDownloadVideo.Tag = "downloadvideo";
            this.lblDownloadVideo.Text = "Download Video";
            this.lblDownloadVideo.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlSpeechText
            //
            this.pnlSpeechText.BackColor = AppTheme.NavBackground;
            this.pnlSpeechText.Controls.Add(this.pbSpeechText);
            this.pnlSpeechText.Controls.Add(this.lblSpeechText);
            this.pnlSpeechText.Cursor = Cursors.Hand;
            this.pnlSpeechText.Dock = DockStyle.Top;
            this.pnlSpeechText.Location = new Point(12, 111);
            this.pnlSpeechText.Margin = new Padding(0, 0, 0, 2);
            this.pnlSpeechText.Name = "pnlSpeechText";
            this.pnlSpeechText.Padding = new Padding(12, 10, 12, 10);
            this.pnlSpeechText.Size = new Size(195, 48);
            this.pnlSpeechText.TabIndex = 2;
            this.pnlSpeechText.Tag = "speechtext";
            this.pnlSpeechText.Click += new System.EventHandler(this.navItem_Click);
            this.pnlSpeechText.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlSpeechText.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbSpeechText
            //
            this.pbSpeechText.Image = Resources.navTranscribeInactive;
            this.pbSpeechText.Location = new Point(12, 10);
            this.pbSpeechText.Name = "pbSpeechText";
            this.pbSpeechText.Size = new Size(24, 24);
            this.pbSpeechText.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbSpeechText.TabIndex = 1;
            this.pbSpeechText.TabStop = false;
            this.pbSpeechText.Tag = "speechtext";
            this.pbSpeechText.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblSpeechText
            //
            this.lblSpeechText.AutoSize = true;
            this.lblSpeechText.Font = AppTheme.FontNav;
            this.lblSpeechText.ForeColor = AppTheme.NavInactiveFore;
            this.lblSpeechText.Location = new Point(45, 12);
            this.lblSpeechText.Name = "lblSpeechText";
            this.lblSpeechText.Size = new Size(108, 20);
            this.lblSpeechText.TabIndex = 0;
            this.lblSpeechText.Tag = "speechtext";
            this.lblSpeechText.Text = "Transcribe";
            this.lblSpeechText.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlVoice
            //
            this.pnlVoice.BackColor = AppTheme.NavBackground;
            this.pnlVoice.Controls.Add(this.pbVoice);
            this.pnlVoice.Controls.Add(this.lblVoice);
            this.pnlVoice.Cursor = Cursors.Hand;
            this.pnlVoice.Dock = DockStyle.Top;
            this.pnlVoice.Location = new Point(12, 63);
            this.pnlVoice.Margin = new Padding(0, 0, 0, 2);
            this.pnlVoice.Name = "pnlVoice";
            this.pnlVoice.Padding = new Padding(12, 10, 12, 10);
            this.pnlVoice.Size = new Size(195, 48);
            this.pnlVoice.TabIndex = 1;
            this.pnlVoice.Tag = "voice";
            this.pnlVoice.Click += new System.EventHandler(this.navItem_Click);
            this.pnlVoice.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlVoice.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbVoice
            //
            this.pbVoice.Image = Resources.navSelectVoiceInactive;
            this.pbVoice.Location = new Point(12, 10);
            this.pbVoice.Name = "pbVoice";
            this.pbVoice.Size = new Size(24, 24);
            this.pbVoice.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbVoice.TabIndex = 1;
            this.pbVoice.TabStop = false;
            this.pbVoice.Tag = "voice";
            this.pbVoice.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblVoice
            //
            this.lblVoice.AutoSize = true;
            this.lblVoice.Font = AppTheme.FontNav;
            this.lblVoice.ForeColor = AppTheme.NavInactiveFore;
            this.lblVoice.Location = new Point(45, 12);
            this.lblVoice.Name = "lblVoice";
            this.lblVoice.Size = new Size(89, 20);
            this.lblVoice.TabIndex = 0;
            this.lblVoice.Tag = "voice";
            this.lblVoice.Text = "Select Voice";
            this.lblVoice.Click += new System.EventHandler(this.navItem_Click);
            //
            // pnlSpeech
            //
            this.pnlSpeech.BackColor = AppTheme.NavBackground;
            this.pnlSpeech.Controls.Add(this.pbSpeech);
            this.pnlSpeech.Controls.Add(this.lblSpeech);
            this.pnlSpeech.Cursor = Cursors.Hand;
            this.pnlSpeech.Dock = DockStyle.Top;
            this.pnlSpeech.Location = new Point(12, 15);
            this.pnlSpeech.Margin = new Padding(0, 0, 0, 2);
            this.pnlSpeech.Name = "pnlSpeech";
            this.pnlSpeech.Padding = new Padding(12, 10, 12, 10);
            this.pnlSpeech.Size = new Size(195, 48);
            this.pnlSpeech.TabIndex = 0;
            this.pnlSpeech.Tag = "speech";
            this.pnlSpeech.Click += new System.EventHandler(this.navItem_Click);
            this.pnlSpeech.MouseEnter += new System.EventHandler(this.navPanel_MouseEnter);
            this.pnlSpeech.MouseLeave += new System.EventHandler(this.navPanel_MouseLeave);
            //
            // pbSpeech
            //
            this.pbSpeech.Image = Resources.navTextToSpeechInactive;
            this.pbSpeech.Location = new Point(12, 10);
            this.pbSpeech.Name = "pbSpeech";
            this.pbSpeech.Size = new Size(24, 24);
            this.pbSpeech.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbSpeech.TabIndex = 1;
            this.pbSpeech.TabStop = false;
            this.pbSpeech.Tag = "speech";
            this.pbSpeech.Click += new System.EventHandler(this.navItem_Click);
            //
            // lblSpeech
            //
            this.lblSpeech.AutoSize = true;
            this.lblSpeech.Font = AppTheme.FontNav;
            this.lblSpeech.ForeColor = AppTheme.NavInactiveFore;
            this.lblSpeech.Location = new Point(45, 12);
            this.lblSpeech.Name = "lblSpeech";
            this.lblSpeech.Size = new Size(108, 20);
            this.lblSpeech.TabIndex = 0;
            this.lblSpeech.Tag = "speech";
            this.lblSpeech.Text = "Text To Speech";
            this.lblSpeech.Click += new System.EventHandler(this.navItem_Click);
            //
            // ─── Uppercase section labels ───────────────────────────────────────
            this.lblNavCreate.Text = "CREATE";
            this.lblNavCreate.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblNavCreate.ForeColor = AppTheme.NavSectionFore;
            this.lblNavCreate.Dock = DockStyle.Top;
            this.lblNavCreate.Height = 30;
            this.lblNavCreate.Padding = new Padding(12, 14, 12, 4);
            this.lblNavCreate.BackColor = AppTheme.NavBackground;

            this.lblNavVideo.Text = "VIDEO";
            this.lblNavVideo.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblNavVideo.ForeColor = AppTheme.NavSectionFore;
            this.lblNavVideo.Dock = DockStyle.Top;
            this.lblNavVideo.Height = 30;
            this.lblNavVideo.Padding = new Padding(12, 14, 12, 4);
            this.lblNavVideo.BackColor = AppTheme.NavBackground;

            this.lblNavTools.Text = "TOOLS";
            this.lblNavTools.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblNavTools.ForeColor = AppTheme.NavSectionFore;
            this.lblNavTools.Dock = DockStyle.Top;
            this.lblNavTools.Height = 30;
            this.lblNavTools.Padding = new Padding(12, 14, 12, 4);
            this.lblNavTools.BackColor = AppTheme.NavBackground;
            //
            // lblStatus (bottom status)
            //
            this.lblStatus.Dock = DockStyle.Bottom;
            this.lblStatus.Font = AppTheme.FontBody;
            this.lblStatus.ForeColor = AppTheme.Primary;
            this.lblStatus.Location = new Point(0, 482);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Padding = new Padding(15, 0, 15, 0);
            this.lblStatus.Size = new Size(219, 40);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            //
            // btnExitApp — danger-styled button
            //
            this.btnExitApp.Dock = DockStyle.Bottom;
            this.btnExitApp.Height = 44;
            this.btnExitApp.Margin = new Padding(12, 8, 12, 8);
            this.btnExitApp.Name = "btnExitApp";
            this.btnExitApp.Text = "⏻  Exit App";
            this.btnExitApp.TextAlign = ContentAlignment.MiddleCenter;
            this.btnExitApp.UseVisualStyleBackColor = false;
            this.btnExitApp.Click += new System.EventHandler(this.btnExitApp_Click);
            AppTheme.StyleDangerButton(this.btnExitApp);
            //
            // pnlLeftBorder
            //
            this.pnlLeftBorder.BackColor = AppTheme.Border;
            this.pnlLeftBorder.Dock = DockStyle.Right;
            this.pnlLeftBorder.Location = new Point(219, 0);
            this.pnlLeftBorder.Name = "pnlLeftBorder";
            this.pnlLeftBorder.Size = new Size(1, 522);
            this.pnlLeftBorder.TabIndex = 0;
            //
            // flpMain (main content area — usercontrols stack here)
            //
            this.flpMain.BackColor = AppTheme.Background;
            this.flpMain.Dock = DockStyle.Fill;
            this.flpMain.Location = new Point(220, 70);
            this.flpMain.Name = "flpMain";
            this.flpMain.Size = new Size(780, 530);
            this.flpMain.TabIndex = 2;
            //
            // pnlBottom — footer
            //
            this.pnlBottom.BackColor = AppTheme.Surface;
            this.pnlBottom.Controls.Add(this.lnklblGoPro);
            this.pnlBottom.Controls.Add(this.pbGoPro);
            this.pnlBottom.Controls.Add(this.lnkLblHelpAbout);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 600);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Padding = new Padding(12, 6, 12, 6);
            this.pnlBottom.Size = new Size(1000, 56);
            this.pnlBottom.TabIndex = 3;
            this.pnlBottom.Paint += new PaintEventHandler(this.pnlBottom_Paint);
            //
            // lnklblGoPro
            //
            this.lnklblGoPro.ActiveLinkColor = AppTheme.AccentDark;
            this.lnklblGoPro.AutoSize = true;
            this.lnklblGoPro.Dock = DockStyle.Right;
            this.lnklblGoPro.Font = AppTheme.FontSubheadBold;
            this.lnklblGoPro.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnklblGoPro.LinkColor = AppTheme.Accent;
            this.lnklblGoPro.Location = new Point(760, 6);
            this.lnklblGoPro.Name = "lnklblGoPro";
            this.lnklblGoPro.Padding = new Padding(5, 12, 12, 0);
            this.lnklblGoPro.Size = new Size(74, 32);
            this.lnklblGoPro.TabIndex = 3;
            this.lnklblGoPro.TabStop = true;
            this.lnklblGoPro.Text = "Go Pro";
            this.lnklblGoPro.VisitedLinkColor = AppTheme.Accent;
            this.lnklblGoPro.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklblGoPro_LinkClicked);
            //
            // pbGoPro
            //
            this.pbGoPro.Dock = DockStyle.Right;
            this.pbGoPro.Image = Resources.proInactive;
            this.pbGoPro.Location = new Point(834, 6);
            this.pbGoPro.Name = "pbGoPro";
            this.pbGoPro.Padding = new Padding(0, 10, 5, 0);
            this.pbGoPro.Size = new Size(28, 38);
            this.pbGoPro.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbGoPro.TabIndex = 2;
            this.pbGoPro.TabStop = false;
            //
            // lnkLblHelpAbout
            //
            this.lnkLblHelpAbout.ActiveLinkColor = AppTheme.PrimaryDark;
            this.lnkLblHelpAbout.AutoSize = true;
            this.lnkLblHelpAbout.Dock = DockStyle.Right;
            this.lnkLblHelpAbout.Font = AppTheme.FontSubheading;
            this.lnkLblHelpAbout.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnkLblHelpAbout.LinkColor = AppTheme.TextSecondary;
            this.lnkLblHelpAbout.Location = new Point(862, 6);
            this.lnkLblHelpAbout.Name = "lnkLblHelpAbout";
            this.lnkLblHelpAbout.Padding = new Padding(12, 12, 12, 0);
            this.lnkLblHelpAbout.Size = new Size(126, 32);
            this.lnkLblHelpAbout.TabIndex = 1;
            this.lnkLblHelpAbout.TabStop = true;
            this.lnkLblHelpAbout.Text = "Help && About";
            this.lnkLblHelpAbout.VisitedLinkColor = AppTheme.TextSecondary;
            this.lnkLblHelpAbout.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLblHelpAbout_LinkClicked);
            //
            // notifyIcon1
            //
            // ── Tray context menu.
            this.trayContextMenu = new ContextMenuStrip();
            AppTheme.StyleContextMenu(this.trayContextMenu);

            var trayOpenItem = new ToolStripMenuItem();
            trayOpenItem.Text = "Open GalsaRex";
            trayOpenItem.Font = AppTheme.FontSubheadBold;
            trayOpenItem.Image = TextToSpeech.Properties.Resources.trayOpen;
            trayOpenItem.Padding = new Padding(4, 6, 4, 6);
            trayOpenItem.Click += (s, e) => ShowAndMaximize();

            var traySep1 = new ToolStripSeparator();

            var trayTextToSpeech = new ToolStripMenuItem();
            trayTextToSpeech.Text = "Text to Speech";
            trayTextToSpeech.Image = TextToSpeech.Properties.Resources.trayTextToSpeech;
            trayTextToSpeech.Padding = new Padding(4, 4, 4, 4);
            trayTextToSpeech.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlSpeech); };

            var trayVoices = new ToolStripMenuItem();
            trayVoices.Text = "Select Voice";
            trayVoices.Image = TextToSpeech.Properties.Resources.navSelectVoiceActive;
            trayVoices.Padding = new Padding(4, 4, 4, 4);
            trayVoices.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlVoice); };

            var trayTranscribe = new ToolStripMenuItem();
            trayTranscribe.Text = "Transcribe";
            trayTranscribe.Image = TextToSpeech.Properties.Resources.trayTranscribe;
            trayTranscribe.Padding = new Padding(4, 4, 4, 4);
            trayTranscribe.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlSpeechText); };

            var trayDubbing = new ToolStripMenuItem();
            trayDubbing.Text = "AI Dubbing";
            trayDubbing.Image = TextToSpeech.Properties.Resources.navDubbingActive;
            trayDubbing.Padding = new Padding(4, 4, 4, 4);
            trayDubbing.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlDubbing); };

            var trayDownloadVideo = new ToolStripMenuItem();
            trayDownloadVideo.Text = "Download Video";
            trayDownloadVideo.Image = TextToSpeech.Properties.Resources.trayDownloadVideo;
            trayDownloadVideo.Padding = new Padding(4, 4, 4, 4);
            trayDownloadVideo.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlDownloadVideo); };

            var trayHistory = new ToolStripMenuItem();
            trayHistory.Text = "History";
            trayHistory.Image = TextToSpeech.Properties.Resources.navHistoryActive;
            trayHistory.Padding = new Padding(4, 4, 4, 4);
            trayHistory.Click += (s, e) => { ShowAndMaximize(); activatePnl(pnlHistory); };

            var traySep2 = new ToolStripSeparator();

            var trayMinimize = new ToolStripMenuItem();
            trayMinimize.Text = "Minimize to Tray";
            trayMinimize.Padding = new Padding(4, 4, 4, 4);
            trayMinimize.Click += (s, e) => Hide();

            var trayExitItem = new ToolStripMenuItem();
            trayExitItem.Text = "Exit";
            trayExitItem.Image = TextToSpeech.Properties.Resources.trayExit;
            trayExitItem.Padding = new Padding(4, 6, 4, 6);
            trayExitItem.Click += trayExit_Click;

            this.trayContextMenu.Items.Add(trayOpenItem);
            this.trayContextMenu.Items.Add(traySep1);
            this.trayContextMenu.Items.Add(trayTextToSpeech);
            this.trayContextMenu.Items.Add(trayVoices);
            this.trayContextMenu.Items.Add(trayTranscribe);
            this.trayContextMenu.Items.Add(trayDubbing);
            this.trayContextMenu.Items.Add(trayDownloadVideo);
            this.trayContextMenu.Items.Add(trayHistory);
            this.trayContextMenu.Items.Add(traySep2);
            this.trayContextMenu.Items.Add(trayMinimize);
            this.trayContextMenu.Items.Add(trayExitItem);

            // System-tray icon + double-click to show.
            this.notifyIcon1 = new NotifyIcon();
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.notifyIcon1.Text = "GalsaRex";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.ContextMenuStrip = this.trayContextMenu;
            this.notifyIcon1.DoubleClick += (s, e) => ShowAndMaximize();
            //
            // MainForm1
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = AppTheme.Background;
            this.ClientSize = new System.Drawing.Size(1000, 650);
            this.Controls.Add(this.flpMain);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Font = new Font("Segoe UI", 11F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1000, 650);
            this.Name = "MainForm1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GalsaRex - AI Powered Text to Speech";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTopRight.ResumeLayout(false);
            this.pnlTopLeft.ResumeLayout(false);
            this.pnlTopLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlNavigation.ResumeLayout(false);
            this.pnlOffer.ResumeLayout(false);
            this.pnlOffer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbOffer).EndInit();
            this.pnlHelp.ResumeLayout(false);
            this.pnlHelp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbHelp).EndInit();
            this.pnlHistory.ResumeLayout(false);
            this.pnlHistory.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbHistory).EndInit();
            this.pnlUtility.ResumeLayout(false);
            this.pnlUtility.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbUtility).EndInit();
            this.pnlDubbing.ResumeLayout(false);
            this.pnlDubbing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbDubbing).EndInit();
            this.pnlDownloadVideo.ResumeLayout(false);
            this.pnlDownloadVideo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbDownloadVideo).EndInit();
            this.pnlSpeechText.ResumeLayout(false);
            this.pnlSpeechText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbSpeechText).EndInit();
            this.pnlVoice.ResumeLayout(false);
            this.pnlVoice.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbVoice).EndInit();
            this.pnlSpeech.ResumeLayout(false);
            this.pnlSpeech.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbSpeech).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbGoPro).EndInit();
            this.ResumeLayout(false);
        }
    }
}
