using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace TextToSpeech
{
    partial class DetailsSpeech
    {
        private System.ComponentModel.IContainer components = null;

        private Panel panelHeader;
        private Label lblHeaderTitle;
        private Button btnClose;
        private Panel panelContent;
        private TableLayoutPanel tableLayoutDetails;
        private Label lblNameLabel;
        private Label lblName;
        private Label lblSizeLabel;
        private Label lblSize;
        private Label lblDurationLabel;
        private Label lblDuration;
        private Label lblSpeakerLabel;
        private Label lblSpeaker;
        private Label lblGenderLabel;
        private Label lblGender;
        private Label lblLanguageLabel;
        private Label lblLanguage;
        private Label lblStyleLabel;
        private Label lblStyle;
        private Label lblCostLabel;
        private Label lblCost;
        private Label lblLocationLabel;
        private Label lblLocation;
        private Panel panelActions;
        private Button btnOpenFolder;
        private Button btnCopyFile;
        private Button btnPlayAudio;
        private Button btnSaveAsMP3;
        private Panel panelAudioPlayer;
        private TrackBar trackBarPosition;
        private Label lblCurrentTime;
        private Label lblTotalTime;
        private Timer timerPlayback;
        private GroupBox groupBoxText;
        private TextBox txtOriginalText;
        private ToolTip toolTip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panelHeader = new Panel();
            lblHeaderTitle = new Label();
            btnClose = new Button();
            panelContent = new Panel();
            groupBoxText = new GroupBox();
            txtOriginalText = new TextBox();
            panelAudioPlayer = new Panel();
            lblTotalTime = new Label();
            lblCurrentTime = new Label();
            trackBarPosition = new TrackBar();
            panelActions = new Panel();
            btnSaveAsMP3 = new Button();
            btnPlayAudio = new Button();
            btnCopyFile = new Button();
            btnOpenFolder = new Button();
            tableLayoutDetails = new TableLayoutPanel();
            lblNameLabel = new Label();
            lblName = new Label();
            lblSizeLabel = new Label();
            lblSize = new Label();
            lblDurationLabel = new Label();
            lblDuration = new Label();
            lblSpeakerLabel = new Label();
            lblSpeaker = new Label();
            lblGenderLabel = new Label();
            lblGender = new Label();
            lblLanguageLabel = new Label();
            lblLanguage = new Label();
            lblStyleLabel = new Label();
            lblStyle = new Label();
            lblCostLabel = new Label();
            lblCost = new Label();
            lblLocationLabel = new Label();
            lblLocation = new Label();
            timerPlayback = new Timer(components);
            toolTip1 = new ToolTip(components);
            panelHeader.SuspendLayout();
            panelContent.SuspendLayout();
            groupBoxText.SuspendLayout();
            panelAudioPlayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarPosition).BeginInit();
            panelActions.SuspendLayout();
            tableLayoutDetails.SuspendLayout();
            SuspendLayout();
            // 
            // panelHeader
            // 
            panelHeader.BackColor = AppTheme.Primary;
            panelHeader.Controls.Add(lblHeaderTitle);
            panelHeader.Controls.Add(btnClose);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(600, 70);
            panelHeader.TabIndex = 0;
            // 
            // lblHeaderTitle
            // 
            lblHeaderTitle.AutoSize = true;
            lblHeaderTitle.Font = AppTheme.FontHero;
            lblHeaderTitle.ForeColor = AppTheme.TextOnPrimary;
            lblHeaderTitle.Location = new Point(20, 18);
            lblHeaderTitle.Name = "lblHeaderTitle";
            lblHeaderTitle.Size = new Size(220, 32);
            lblHeaderTitle.TabIndex = 0;
            lblHeaderTitle.Text = "🎵 Speech Details";
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.BackColor = Color.Transparent;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.Font = AppTheme.FontPageTitle;
            btnClose.ForeColor = AppTheme.TextOnPrimary;
            btnClose.Location = new Point(545, 10);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(45, 45);
            btnClose.TabIndex = 1;
            btnClose.Text = "✕";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;
            btnClose.MouseEnter += btnClose_MouseEnter;
            btnClose.MouseLeave += btnClose_MouseLeave;
            // 
            // panelContent
            // 
            panelContent.AutoScroll = true;
            panelContent.BackColor = AppTheme.Background;
            panelContent.Controls.Add(groupBoxText);
            panelContent.Controls.Add(panelAudioPlayer);
            panelContent.Controls.Add(panelActions);
            panelContent.Controls.Add(tableLayoutDetails);
            panelContent.Dock = DockStyle.Fill;
            panelContent.Location = new Point(0, 70);
            panelContent.Name = "panelContent";
            panelContent.Padding = new Padding(15);
            panelContent.Size = new Size(600, 630);
            panelContent.TabIndex = 1;
            // 
            // groupBoxText
            // 
            groupBoxText.BackColor = AppTheme.Surface;
            groupBoxText.Controls.Add(txtOriginalText);
            groupBoxText.Dock = DockStyle.Top;
            groupBoxText.Font = AppTheme.FontSubheadBold;
            groupBoxText.ForeColor = AppTheme.TextPrimary;
            groupBoxText.Location = new Point(15, 565);
            groupBoxText.Name = "groupBoxText";
            groupBoxText.Padding = new Padding(12);
            groupBoxText.Size = new Size(553, 220);
            groupBoxText.TabIndex = 4;
            groupBoxText.TabStop = false;
            groupBoxText.Text = "📝 Original Text";
            // 
            // txtOriginalText
            // 
            txtOriginalText.BackColor = AppTheme.Background;
            txtOriginalText.BorderStyle = BorderStyle.FixedSingle;
            txtOriginalText.Dock = DockStyle.Fill;
            txtOriginalText.Font = AppTheme.FontSubheading;
            txtOriginalText.Location = new Point(12, 32);
            txtOriginalText.Multiline = true;
            txtOriginalText.Name = "txtOriginalText";
            txtOriginalText.ReadOnly = true;
            txtOriginalText.ScrollBars = ScrollBars.Vertical;
            txtOriginalText.Size = new Size(529, 176);
            txtOriginalText.TabIndex = 0;
            // 
            // panelAudioPlayer
            // 
            panelAudioPlayer.BackColor = AppTheme.Surface;
            panelAudioPlayer.BorderStyle = BorderStyle.FixedSingle;
            panelAudioPlayer.Controls.Add(lblTotalTime);
            panelAudioPlayer.Controls.Add(lblCurrentTime);
            panelAudioPlayer.Controls.Add(trackBarPosition);
            panelAudioPlayer.Dock = DockStyle.Top;
            panelAudioPlayer.Location = new Point(15, 475);
            panelAudioPlayer.Name = "panelAudioPlayer";
            panelAudioPlayer.Padding = new Padding(10);
            panelAudioPlayer.Size = new Size(553, 90);
            panelAudioPlayer.TabIndex = 3;
            // 
            // lblTotalTime
            // 
            lblTotalTime.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblTotalTime.Font = AppTheme.FontSubheadBold;
            lblTotalTime.ForeColor = AppTheme.TextPrimary;
            lblTotalTime.Location = new Point(481, 58);
            lblTotalTime.Name = "lblTotalTime";
            lblTotalTime.Size = new Size(60, 20);
            lblTotalTime.TabIndex = 2;
            lblTotalTime.Text = "00:00";
            lblTotalTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblCurrentTime
            // 
            lblCurrentTime.Font = AppTheme.FontSubheadBold;
            lblCurrentTime.ForeColor = AppTheme.TextPrimary;
            lblCurrentTime.Location = new Point(10, 58);
            lblCurrentTime.Name = "lblCurrentTime";
            lblCurrentTime.Size = new Size(60, 20);
            lblCurrentTime.TabIndex = 1;
            lblCurrentTime.Text = "00:00";
            lblCurrentTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // trackBarPosition
            // 
            trackBarPosition.Dock = DockStyle.Top;
            trackBarPosition.Location = new Point(10, 10);
            trackBarPosition.Maximum = 1000;
            trackBarPosition.Name = "trackBarPosition";
            trackBarPosition.Size = new Size(531, 45);
            trackBarPosition.TabIndex = 0;
            trackBarPosition.TickFrequency = 50;
            trackBarPosition.Scroll += trackBarPosition_Scroll;
            trackBarPosition.MouseDown += trackBarPosition_MouseDown;
            trackBarPosition.MouseUp += trackBarPosition_MouseUp;
            // 
            // panelActions
            // 
            panelActions.BackColor = AppTheme.Surface;
            panelActions.BorderStyle = BorderStyle.FixedSingle;
            panelActions.Controls.Add(btnSaveAsMP3);
            panelActions.Controls.Add(btnPlayAudio);
            panelActions.Controls.Add(btnCopyFile);
            panelActions.Controls.Add(btnOpenFolder);
            panelActions.Dock = DockStyle.Top;
            panelActions.Location = new Point(15, 350);
            panelActions.Name = "panelActions";
            panelActions.Padding = new Padding(15);
            panelActions.Size = new Size(553, 125);
            panelActions.TabIndex = 2;
            // 
            // btnSaveAsMP3
            // 
            btnSaveAsMP3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnSaveAsMP3.Location = new Point(15, 70);
            btnSaveAsMP3.Name = "btnSaveAsMP3";
            btnSaveAsMP3.Size = new Size(521, 42);
            btnSaveAsMP3.TabIndex = 3;
            btnSaveAsMP3.Text = "💾 Export as MP3";
            btnSaveAsMP3.UseVisualStyleBackColor = false;
            btnSaveAsMP3.Click += btnSaveAsMP3_Click;
            btnSaveAsMP3.MouseEnter += Button_MouseEnter;
            btnSaveAsMP3.MouseLeave += Button_MouseLeave;
            // 
            // btnPlayAudio
            // 
            btnPlayAudio.Location = new Point(373, 18);
            btnPlayAudio.Name = "btnPlayAudio";
            btnPlayAudio.Size = new Size(180, 42);
            btnPlayAudio.TabIndex = 2;
            btnPlayAudio.Text = "▶️ Play Audio";
            btnPlayAudio.UseVisualStyleBackColor = false;
            btnPlayAudio.Click += btnPlayAudio_Click;
            btnPlayAudio.MouseEnter += Button_MouseEnter;
            btnPlayAudio.MouseLeave += Button_MouseLeave;
            // 
            // btnCopyFile
            // 
            btnCopyFile.Location = new Point(194, 18);
            btnCopyFile.Name = "btnCopyFile";
            btnCopyFile.Size = new Size(173, 42);
            btnCopyFile.TabIndex = 1;
            btnCopyFile.Text = "📋 Copy File";
            btnCopyFile.UseVisualStyleBackColor = false;
            btnCopyFile.Click += btnCopyFile_Click;
            btnCopyFile.MouseEnter += Button_MouseEnter;
            btnCopyFile.MouseLeave += Button_MouseLeave;
            // 
            // btnOpenFolder
            // 
            btnOpenFolder.Location = new Point(15, 18);
            btnOpenFolder.Name = "btnOpenFolder";
            btnOpenFolder.Size = new Size(173, 42);
            btnOpenFolder.TabIndex = 0;
            btnOpenFolder.Text = "📁 Open Folder";
            btnOpenFolder.UseVisualStyleBackColor = false;
            btnOpenFolder.Click += btnOpenFolder_Click;
            btnOpenFolder.MouseEnter += Button_MouseEnter;
            btnOpenFolder.MouseLeave += Button_MouseLeave;
            // 
            // tableLayoutDetails
            // 
            tableLayoutDetails.BackColor = AppTheme.Surface;
            tableLayoutDetails.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            tableLayoutDetails.ColumnCount = 2;
            tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            tableLayoutDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutDetails.Controls.Add(lblNameLabel, 0, 0);
            tableLayoutDetails.Controls.Add(lblName, 1, 0);
            tableLayoutDetails.Controls.Add(lblSizeLabel, 0, 1);
            tableLayoutDetails.Controls.Add(lblSize, 1, 1);
            tableLayoutDetails.Controls.Add(lblDurationLabel, 0, 2);
            tableLayoutDetails.Controls.Add(lblDuration, 1, 2);
            tableLayoutDetails.Controls.Add(lblSpeakerLabel, 0, 3);
            tableLayoutDetails.Controls.Add(lblSpeaker, 1, 3);
            tableLayoutDetails.Controls.Add(lblGenderLabel, 0, 4);
            tableLayoutDetails.Controls.Add(lblGender, 1, 4);
            tableLayoutDetails.Controls.Add(lblLanguageLabel, 0, 5);
            tableLayoutDetails.Controls.Add(lblLanguage, 1, 5);
            tableLayoutDetails.Controls.Add(lblStyleLabel, 0, 6);
            tableLayoutDetails.Controls.Add(lblStyle, 1, 6);
            tableLayoutDetails.Controls.Add(lblCostLabel, 0, 7);
            tableLayoutDetails.Controls.Add(lblCost, 1, 7);
            tableLayoutDetails.Controls.Add(lblLocationLabel, 0, 8);
            tableLayoutDetails.Controls.Add(lblLocation, 1, 8);
            tableLayoutDetails.Dock = DockStyle.Top;
            tableLayoutDetails.Location = new Point(15, 15);
            tableLayoutDetails.Name = "tableLayoutDetails";
            tableLayoutDetails.RowCount = 9;
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            tableLayoutDetails.Size = new Size(553, 335);
            tableLayoutDetails.TabIndex = 1;
            // 
            // lblNameLabel
            // 
            lblNameLabel.BackColor = AppTheme.Background;
            lblNameLabel.Dock = DockStyle.Fill;
            lblNameLabel.Font = AppTheme.FontSubheadBold;
            lblNameLabel.ForeColor = AppTheme.TextPrimary;
            lblNameLabel.Location = new Point(4, 1);
            lblNameLabel.Name = "lblNameLabel";
            lblNameLabel.Padding = new Padding(8, 0, 0, 0);
            lblNameLabel.Size = new Size(154, 36);
            lblNameLabel.TabIndex = 0;
            lblNameLabel.Text = "📄 File Name:";
            lblNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            lblName.Dock = DockStyle.Fill;
            lblName.Font = AppTheme.FontSubheading;
            lblName.ForeColor = AppTheme.TextPrimary;
            lblName.Location = new Point(165, 1);
            lblName.Name = "lblName";
            lblName.Padding = new Padding(8, 0, 0, 0);
            lblName.Size = new Size(384, 36);
            lblName.TabIndex = 1;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSizeLabel
            // 
            lblSizeLabel.BackColor = AppTheme.Background;
            lblSizeLabel.Dock = DockStyle.Fill;
            lblSizeLabel.Font = AppTheme.FontSubheadBold;
            lblSizeLabel.ForeColor = AppTheme.TextPrimary;
            lblSizeLabel.Location = new Point(4, 38);
            lblSizeLabel.Name = "lblSizeLabel";
            lblSizeLabel.Padding = new Padding(8, 0, 0, 0);
            lblSizeLabel.Size = new Size(154, 36);
            lblSizeLabel.TabIndex = 2;
            lblSizeLabel.Text = "💾 File Size:";
            lblSizeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSize
            // 
            lblSize.Dock = DockStyle.Fill;
            lblSize.Font = AppTheme.FontSubheading;
            lblSize.ForeColor = AppTheme.TextPrimary;
            lblSize.Location = new Point(165, 38);
            lblSize.Name = "lblSize";
            lblSize.Padding = new Padding(8, 0, 0, 0);
            lblSize.Size = new Size(384, 36);
            lblSize.TabIndex = 3;
            lblSize.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDurationLabel
            // 
            lblDurationLabel.BackColor = AppTheme.Background;
            lblDurationLabel.Dock = DockStyle.Fill;
            lblDurationLabel.Font = AppTheme.FontSubheadBold;
            lblDurationLabel.ForeColor = AppTheme.TextPrimary;
            lblDurationLabel.Location = new Point(4, 75);
            lblDurationLabel.Name = "lblDurationLabel";
            lblDurationLabel.Padding = new Padding(8, 0, 0, 0);
            lblDurationLabel.Size = new Size(154, 36);
            lblDurationLabel.TabIndex = 4;
            lblDurationLabel.Text = "⏱️ Duration:";
            lblDurationLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDuration
            // 
            lblDuration.Dock = DockStyle.Fill;
            lblDuration.Font = AppTheme.FontSubheading;
            lblDuration.ForeColor = AppTheme.TextPrimary;
            lblDuration.Location = new Point(165, 75);
            lblDuration.Name = "lblDuration";
            lblDuration.Padding = new Padding(8, 0, 0, 0);
            lblDuration.Size = new Size(384, 36);
            lblDuration.TabIndex = 5;
            lblDuration.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSpeakerLabel
            // 
            lblSpeakerLabel.BackColor = AppTheme.Background;
            lblSpeakerLabel.Dock = DockStyle.Fill;
            lblSpeakerLabel.Font = AppTheme.FontSubheadBold;
            lblSpeakerLabel.ForeColor = AppTheme.TextPrimary;
            lblSpeakerLabel.Location = new Point(4, 112);
            lblSpeakerLabel.Name = "lblSpeakerLabel";
            lblSpeakerLabel.Padding = new Padding(8, 0, 0, 0);
            lblSpeakerLabel.Size = new Size(154, 36);
            lblSpeakerLabel.TabIndex = 6;
            lblSpeakerLabel.Text = "🎤 Speaker:";
            lblSpeakerLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSpeaker
            // 
            lblSpeaker.Dock = DockStyle.Fill;
            lblSpeaker.Font = AppTheme.FontSubheading;
            lblSpeaker.ForeColor = AppTheme.TextPrimary;
            lblSpeaker.Location = new Point(165, 112);
            lblSpeaker.Name = "lblSpeaker";
            lblSpeaker.Padding = new Padding(8, 0, 0, 0);
            lblSpeaker.Size = new Size(384, 36);
            lblSpeaker.TabIndex = 7;
            lblSpeaker.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblGenderLabel
            // 
            lblGenderLabel.BackColor = AppTheme.Background;
            lblGenderLabel.Dock = DockStyle.Fill;
            lblGenderLabel.Font = AppTheme.FontSubheadBold;
            lblGenderLabel.ForeColor = AppTheme.TextPrimary;
            lblGenderLabel.Location = new Point(4, 149);
            lblGenderLabel.Name = "lblGenderLabel";
            lblGenderLabel.Padding = new Padding(8, 0, 0, 0);
            lblGenderLabel.Size = new Size(154, 36);
            lblGenderLabel.TabIndex = 8;
            lblGenderLabel.Text = "👤 Gender:";
            lblGenderLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblGender
            // 
            lblGender.Dock = DockStyle.Fill;
            lblGender.Font = AppTheme.FontSubheading;
            lblGender.ForeColor = AppTheme.TextPrimary;
            lblGender.Location = new Point(165, 149);
            lblGender.Name = "lblGender";
            lblGender.Padding = new Padding(8, 0, 0, 0);
            lblGender.Size = new Size(384, 36);
            lblGender.TabIndex = 9;
            lblGender.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLanguageLabel
            // 
            lblLanguageLabel.BackColor = AppTheme.Background;
            lblLanguageLabel.Dock = DockStyle.Fill;
            lblLanguageLabel.Font = AppTheme.FontSubheadBold;
            lblLanguageLabel.ForeColor = AppTheme.TextPrimary;
            lblLanguageLabel.Location = new Point(4, 186);
            lblLanguageLabel.Name = "lblLanguageLabel";
            lblLanguageLabel.Padding = new Padding(8, 0, 0, 0);
            lblLanguageLabel.Size = new Size(154, 36);
            lblLanguageLabel.TabIndex = 10;
            lblLanguageLabel.Text = "🌐 Language:";
            lblLanguageLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLanguage
            // 
            lblLanguage.Dock = DockStyle.Fill;
            lblLanguage.Font = AppTheme.FontSubheading;
            lblLanguage.ForeColor = AppTheme.TextPrimary;
            lblLanguage.Location = new Point(165, 186);
            lblLanguage.Name = "lblLanguage";
            lblLanguage.Padding = new Padding(8, 0, 0, 0);
            lblLanguage.Size = new Size(384, 36);
            lblLanguage.TabIndex = 11;
            lblLanguage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStyleLabel
            // 
            lblStyleLabel.BackColor = AppTheme.Background;
            lblStyleLabel.Dock = DockStyle.Fill;
            lblStyleLabel.Font = AppTheme.FontSubheadBold;
            lblStyleLabel.ForeColor = AppTheme.TextPrimary;
            lblStyleLabel.Location = new Point(4, 223);
            lblStyleLabel.Name = "lblStyleLabel";
            lblStyleLabel.Padding = new Padding(8, 0, 0, 0);
            lblStyleLabel.Size = new Size(154, 36);
            lblStyleLabel.TabIndex = 12;
            lblStyleLabel.Text = "🎨 Style:";
            lblStyleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStyle
            // 
            lblStyle.Dock = DockStyle.Fill;
            lblStyle.Font = AppTheme.FontSubheading;
            lblStyle.ForeColor = AppTheme.TextPrimary;
            lblStyle.Location = new Point(165, 223);
            lblStyle.Name = "lblStyle";
            lblStyle.Padding = new Padding(8, 0, 0, 0);
            lblStyle.Size = new Size(384, 36);
            lblStyle.TabIndex = 13;
            lblStyle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCostLabel
            // 
            lblCostLabel.BackColor = AppTheme.Background;
            lblCostLabel.Dock = DockStyle.Fill;
            lblCostLabel.Font = AppTheme.FontSubheadBold;
            lblCostLabel.ForeColor = AppTheme.TextPrimary;
            lblCostLabel.Location = new Point(4, 260);
            lblCostLabel.Name = "lblCostLabel";
            lblCostLabel.Padding = new Padding(8, 0, 0, 0);
            lblCostLabel.Size = new Size(154, 36);
            lblCostLabel.TabIndex = 14;
            lblCostLabel.Text = "💰 Cost:";
            lblCostLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCost
            // 
            lblCost.Dock = DockStyle.Fill;
            lblCost.Font = AppTheme.FontSubheadBold;
            lblCost.ForeColor = AppTheme.Error;
            lblCost.Location = new Point(165, 260);
            lblCost.Name = "lblCost";
            lblCost.Padding = new Padding(8, 0, 0, 0);
            lblCost.Size = new Size(384, 36);
            lblCost.TabIndex = 15;
            lblCost.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLocationLabel
            // 
            lblLocationLabel.BackColor = AppTheme.Background;
            lblLocationLabel.Dock = DockStyle.Fill;
            lblLocationLabel.Font = AppTheme.FontSubheadBold;
            lblLocationLabel.ForeColor = AppTheme.TextPrimary;
            lblLocationLabel.Location = new Point(4, 297);
            lblLocationLabel.Name = "lblLocationLabel";
            lblLocationLabel.Padding = new Padding(8, 0, 0, 0);
            lblLocationLabel.Size = new Size(154, 37);
            lblLocationLabel.TabIndex = 16;
            lblLocationLabel.Text = "📍 Location:";
            lblLocationLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLocation
            // 
            lblLocation.Cursor = Cursors.Hand;
            lblLocation.Dock = DockStyle.Fill;
            lblLocation.Font = new Font(AppTheme.FontBody, FontStyle.Underline);
            lblLocation.ForeColor = AppTheme.Primary;
            lblLocation.Location = new Point(165, 297);
            lblLocation.Name = "lblLocation";
            lblLocation.Padding = new Padding(8, 0, 0, 0);
            lblLocation.Size = new Size(384, 37);
            lblLocation.TabIndex = 17;
            lblLocation.TextAlign = ContentAlignment.MiddleLeft;
            lblLocation.Click += lblLocation_Click;
            // 
            // timerPlayback
            // 
            timerPlayback.Tick += timerPlayback_Tick;
            // 
            // DetailsSpeech
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = AppTheme.Surface;
            ClientSize = new Size(600, 700);
            Controls.Add(panelContent);
            Controls.Add(panelHeader);
            FormBorderStyle = FormBorderStyle.None;
            Name = "DetailsSpeech";
            StartPosition = FormStartPosition.CenterParent;
            Load += DetailsSpeech_Load;
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            panelContent.ResumeLayout(false);
            groupBoxText.ResumeLayout(false);
            groupBoxText.PerformLayout();
            panelAudioPlayer.ResumeLayout(false);
            panelAudioPlayer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarPosition).EndInit();
            panelActions.ResumeLayout(false);
            tableLayoutDetails.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
