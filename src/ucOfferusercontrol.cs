using System;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    /// <summary>
    /// The "Get 9 Hrs FREE / Azure Setup" page. It shows the user's own Azure keys and the four
    /// "use my keys" switches of loggedUser, and saves them to StaticCl.loggedUserObj and the
    /// database. The pages that use the keys report an empty key or a switch turned on without
    /// its key, so nothing is checked here.
    /// </summary>
    public class ucOfferusercontrol : UserControl
    {
        private readonly TableLayoutPanel tlpMain;
        private readonly TextBox txtSpeechSecret;
        private readonly CheckBox chkUseSpeech;
        private readonly TextBox txtTranslationSecret;
        private readonly CheckBox chkUseTranslation;
        private readonly TextBox txtOpenAiEndpoint;
        private readonly TextBox txtOpenAiSecret;
        private readonly TextBox txtOpenAiModel;
        private readonly CheckBox chkUseOpenAi;
        private readonly TextBox txtBlobConnectionString;
        private readonly TextBox txtBlobName;
        private readonly CheckBox chkUseBlob;
        private readonly Button btnSave;
        private readonly Label lblStatus;

        #region --Constructor--

        /// <summary>
        /// Builds the page in code: an intro, one section per Azure service with its fields and
        /// switch, then Save and a status line. The values are read each time the page is shown.
        /// </summary>
        public ucOfferusercontrol()
        {
            SuspendLayout();
            BackColor = AppTheme.Background;
            Margin = new Padding(0);
            Padding = new Padding(0);
            Name = "ucOfferusercontrol";
            Size = new Size(1100, 720);
            AutoScroll = true;

            tlpMain = new TableLayoutPanel
            {
                ColumnCount = 2,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(AppTheme.PaddingXLarge, AppTheme.PaddingLarge),
                BackColor = AppTheme.Background
            };
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 520));

            AddWideLabel("Use your own Azure keys", AppTheme.FontHeading, AppTheme.TextPrimary);
            AddWideLabel("Paste the keys of your own Azure resources and turn on the services that should use them. "
                + "Azure's free tiers give you hours of speech each month.", AppTheme.FontBody, AppTheme.TextSecondary);

            AddSection("Speech");
            txtSpeechSecret = AddField("Speech key", true);
            chkUseSpeech = AddSwitch("Use my Azure Speech key");

            AddSection("Translator");
            txtTranslationSecret = AddField("Translator key", true);
            chkUseTranslation = AddSwitch("Use my Azure Translator key");

            AddSection("Azure OpenAI");
            txtOpenAiEndpoint = AddField("Endpoint", false);
            txtOpenAiSecret = AddField("Key", true);
            txtOpenAiModel = AddField("Model (deployment name)", false);
            chkUseOpenAi = AddSwitch("Use my Azure OpenAI details");

            AddSection("Blob storage (AI dubbing)");
            txtBlobConnectionString = AddField("Connection string", true);
            txtBlobName = AddField("Container name", false);
            chkUseBlob = AddSwitch("Use my Azure Blob storage details");

            btnSave = new Button { Text = "Save", Width = 140, Margin = new Padding(0, AppTheme.PaddingLarge, 0, 0) };
            AppTheme.StylePrimaryButton(btnSave);
            btnSave.Click += btnSave_Click;
            tlpMain.Controls.Add(btnSave, 1, tlpMain.RowCount++);

            lblStatus = new Label { AutoSize = true, Margin = new Padding(0, AppTheme.PaddingSmall, 0, 0), MaximumSize = new Size(520, 0) };
            AppTheme.StyleStatusLabel(lblStatus, "", AppTheme.TextSecondary);
            tlpMain.Controls.Add(lblStatus, 1, tlpMain.RowCount++);

            Controls.Add(tlpMain);
            VisibleChanged += ucOfferusercontrol_VisibleChanged;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region --Layout helpers--

        /// <summary>
        /// Adds a label spanning both columns.
        /// </summary>
        private void AddWideLabel(string text, Font font, Color color)
        {
            var lbl = new Label { Text = text, AutoSize = true, Font = font, ForeColor = color, MaximumSize = new Size(740, 0), Margin = new Padding(0, 0, 0, AppTheme.PaddingSmall) };
            tlpMain.Controls.Add(lbl, 0, tlpMain.RowCount);
            tlpMain.SetColumnSpan(lbl, 2);
            tlpMain.RowCount++;
        }

        /// <summary>
        /// Adds a section title spanning both columns.
        /// </summary>
        private void AddSection(string title)
        {
            var lbl = new Label { Text = title, AutoSize = true, Font = AppTheme.FontSubheadBold, ForeColor = AppTheme.Primary, Margin = new Padding(0, AppTheme.PaddingLarge, 0, AppTheme.PaddingSmall) };
            tlpMain.Controls.Add(lbl, 0, tlpMain.RowCount);
            tlpMain.SetColumnSpan(lbl, 2);
            tlpMain.RowCount++;
        }

        /// <summary>
        /// Adds a caption and a text box on one row; secrets are masked.
        /// </summary>
        private TextBox AddField(string caption, bool isSecret)
        {
            var lbl = new Label { Text = caption, AutoSize = true, Margin = new Padding(0, 6, AppTheme.PaddingSmall, 0) };
            AppTheme.StyleLabel(lbl);
            var txt = new TextBox { Width = 500, UseSystemPasswordChar = isSecret, Margin = new Padding(0, 3, 0, 3) };
            AppTheme.StyleTextBox(txt);
            tlpMain.Controls.Add(lbl, 0, tlpMain.RowCount);
            tlpMain.Controls.Add(txt, 1, tlpMain.RowCount);
            tlpMain.RowCount++;
            return txt;
        }

        /// <summary>
        /// Adds a switch under the fields of its section.
        /// </summary>
        private CheckBox AddSwitch(string text)
        {
            var chk = new CheckBox { Text = text, AutoSize = true, Font = AppTheme.FontBody, ForeColor = AppTheme.TextPrimary, Cursor = Cursors.Hand, Margin = new Padding(0, 3, 0, 3) };
            tlpMain.Controls.Add(chk, 1, tlpMain.RowCount);
            tlpMain.RowCount++;
            return chk;
        }

        #endregion

        #region --Load and save--

        /// <summary>
        /// Fills the fields from StaticCl.loggedUserObj each time the page is shown, so they show
        /// the values in use.
        /// </summary>
        private void ucOfferusercontrol_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;
            var user = StaticCl.loggedUserObj;
            txtSpeechSecret.Text = user.AzureSpeechServiceSecret ?? "";
            chkUseSpeech.Checked = user.UseAzureKeysSpeechService;
            txtTranslationSecret.Text = user.AzureTranslationSecret ?? "";
            chkUseTranslation.Checked = user.UseAzureKeysTranslationService;
            txtOpenAiEndpoint.Text = user.AzureOpenAiEndpoint ?? "";
            txtOpenAiSecret.Text = user.AzureOpenAiSecret ?? "";
            txtOpenAiModel.Text = user.AzureOpenAiModel ?? "";
            chkUseOpenAi.Checked = user.UseAzureKeysOpenAi;
            txtBlobConnectionString.Text = user.AzureBlobConnectionString ?? "";
            txtBlobName.Text = user.AzureBlobName ?? "";
            chkUseBlob.Checked = user.UseAzureKeysBlobDetails;
            lblStatus.Text = "";
        }

        /// <summary>
        /// Writes the fields into the shared user object, so they take effect at once, then saves
        /// the row. The context does not track, so the row is attached with Update.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var user = StaticCl.loggedUserObj;
                user.AzureSpeechServiceSecret = txtSpeechSecret.Text.Trim();
                user.UseAzureKeysSpeechService = chkUseSpeech.Checked;
                user.AzureTranslationSecret = txtTranslationSecret.Text.Trim();
                user.UseAzureKeysTranslationService = chkUseTranslation.Checked;
                user.AzureOpenAiEndpoint = txtOpenAiEndpoint.Text.Trim();
                user.AzureOpenAiSecret = txtOpenAiSecret.Text.Trim();
                user.AzureOpenAiModel = txtOpenAiModel.Text.Trim();
                user.UseAzureKeysOpenAi = chkUseOpenAi.Checked;
                user.AzureBlobConnectionString = txtBlobConnectionString.Text.Trim();
                user.AzureBlobName = txtBlobName.Text.Trim();
                user.UseAzureKeysBlobDetails = chkUseBlob.Checked;

                using (var db = new text2speechDbContext())
                {
                    db.loggedUsers.Update(user);
                    db.SaveChanges();
                }
                AppTheme.StyleStatusLabel(lblStatus, "Saved.", AppTheme.Success);
            }
            catch (Exception ex)
            {
                StaticCl.logger?.Error("Error saving Azure settings: " + ex.Message);
                AppTheme.StyleStatusLabel(lblStatus, "Could not save: " + ex.Message, AppTheme.Error);
            }
        }

        #endregion
    }
}
