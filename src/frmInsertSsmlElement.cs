/*
 * Builds one SSML tag from values the user enters in a small dialog, and puts the result in
 * GeneratedTag. The constructor creates the controls, applies the theme, then switches on the
 * element type to relabel, show or hide a shared set of generic fields and fill their lists. On
 * Insert, BuildTag switches on the same type to a builder that reads those same controls and
 * escapes each value. A non-empty result closes the dialog with OK. An empty result keeps it open,
 * usually after a warning, so the two switches and the fields each case uses must stay in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextToSpeech
{
    public class frmInsertSsmlElement : Form
    {
        /// <summary>
        /// Fixed at construction; it picks both the layout in ConfigureForElement and the builder
        /// in BuildTag.
        /// </summary>
        private readonly SsmlElementType _elementType;
        /// <summary>
        /// Becomes the element content for emphasis, say-as, phoneme and sub; a null or empty value
        /// makes those builders use a bracketed placeholder instead.
        /// </summary>
        private readonly string _selectedText;

        /// <summary>
        /// Empty until Insert produces a tag; a failed Insert sets it back to empty, so only a
        /// DialogResult of OK guarantees a usable value.
        /// </summary>
        public string GeneratedTag { get; private set; } = "";

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Label lblDescription;
        /// <summary>
        /// The label, combo and text fields are generic and reused by every element type; the
        /// Configure methods give them their captions and visibility, and every one of them hides
        /// lblField3 and txtField2.
        /// </summary>
        private System.Windows.Forms.Label lblField1;
        private System.Windows.Forms.ComboBox cmbField1;
        private System.Windows.Forms.TextBox txtField1;
        private System.Windows.Forms.Label lblField2;
        private System.Windows.Forms.ComboBox cmbField2;
        private System.Windows.Forms.Label lblField3;
        private System.Windows.Forms.TextBox txtField2;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public frmInsertSsmlElement(SsmlElementType elementType, string selectedText = "")
        {
            // The controls must exist before the theme calls and ConfigureForElement touch them;
            // those fields are null until this runs.
            InitializeComponent();
            _elementType = elementType;
            _selectedText = selectedText;
            AppTheme.ApplyTheme(this);
            AppTheme.StylePrimaryButton(btnInsert);
            AppTheme.StyleSecondaryButton(btnCancel);
            // Must follow the assignment of _elementType, because the switch reads it.
            ConfigureForElement();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs after base.OnShown so the form already has its shown position and size when
            // AppTheme clamps it.
            AppTheme.ClampFormToWorkingArea(this, 24);
        }

        private void ConfigureForElement()
        {
            // A type with no case here keeps the designer captions ("Insert Element", "Field 1:"),
            // and BuildTag then returns "", so Insert does nothing.
            switch (_elementType)
            {
                case SsmlElementType.Break:
                    ConfigureBreak();
                    break;
                case SsmlElementType.Silence:
                    ConfigureSilence();
                    break;
                case SsmlElementType.Emphasis:
                    ConfigureEmphasis();
                    break;
                case SsmlElementType.SayAs:
                    ConfigureSayAs();
                    break;
                case SsmlElementType.Phoneme:
                    ConfigurePhoneme();
                    break;
                case SsmlElementType.Sub:
                    ConfigureSub();
                    break;
                case SsmlElementType.Bookmark:
                    ConfigureBookmark();
                    break;
                case SsmlElementType.Audio:
                    ConfigureAudio();
                    break;
            }
        }

        private void ConfigureBreak()
        {
            lblTitle.Text = "Insert Pause / Break";
            lblDescription.Text = "Add a pause between words or sentences.";
            lblField1.Text = "Strength:";
            lblField1.Visible = true;
            cmbField1.Visible = true;
            // The first item is a marker that BuildBreakTag compares by exact text; selecting
            // index 0 means the time box is used instead of a strength.
            cmbField1.Items.AddRange(new object[] { "(use time instead)", "x-weak", "weak", "medium", "strong", "x-strong" });
            cmbField1.SelectedIndex = 0;
            lblField2.Text = "Time (e.g. 500ms, 1s, 2000ms):";
            lblField2.Visible = true;
            txtField1.Visible = true;
            txtField1.Text = "500ms";
            lblField3.Visible = false;
            cmbField2.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureSilence()
        {
            lblTitle.Text = "Insert Silence";
            lblDescription.Text = "Add silence at specific positions in speech.";
            lblField1.Text = "Type:";
            lblField1.Visible = true;
            cmbField1.Visible = true;
            // Each item is written verbatim as the type attribute of the silence tag.
            cmbField1.Items.AddRange(new object[] {
                "Sentenceboundary", "Leading", "Leading-exact", "Tailing", "Tailing-exact", "Comma-exact"
            });
            cmbField1.SelectedIndex = 0;
            lblField2.Text = "Duration (e.g. 200ms, 1s):";
            lblField2.Visible = true;
            txtField1.Visible = true;
            txtField1.Text = "200ms";
            lblField3.Visible = false;
            cmbField2.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureEmphasis()
        {
            lblTitle.Text = "Insert Emphasis";
            lblDescription.Text = "Add emphasis to the selected text.";
            lblField1.Text = "Level:";
            lblField1.Visible = true;
            cmbField1.Visible = true;
            cmbField1.Items.AddRange(new object[] { "moderate", "strong", "reduced" });
            cmbField1.SelectedIndex = 0;
            lblField2.Visible = false;
            txtField1.Visible = false;
            lblField3.Visible = false;
            cmbField2.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureSayAs()
        {
            lblTitle.Text = "Insert Say-As";
            lblDescription.Text = "Control how text is interpreted (numbers, dates, etc).";
            lblField1.Text = "Interpret as:";
            lblField1.Visible = true;
            cmbField1.Visible = true;
            cmbField1.Items.AddRange(new object[] {
                "cardinal", "ordinal", "characters", "spell-out", "date", "time", "telephone", "address", "fraction", "digits"
            });
            cmbField1.SelectedIndex = 0;
            // Subscribed after SelectedIndex is set to 0, so the initial selection does not run
            // it; the date-format pair starts hidden below and appears only when "date" is picked.
            cmbField1.SelectedIndexChanged += (s, e) =>
            {
                bool isDate = cmbField1.SelectedItem?.ToString() == "date";
                lblField2.Visible = isDate;
                cmbField2.Visible = isDate;
            };
            lblField2.Text = "Date format:";
            lblField2.Visible = false;
            cmbField2.Visible = false;
            // BuildSayAsTag reads this list only when interpret-as is "date"; the first entry is
            // the default.
            cmbField2.Items.AddRange(new object[] { "mdy", "dmy", "ymd", "md", "dm", "ym", "my", "d", "m", "y" });
            if (cmbField2.Items.Count > 0) cmbField2.SelectedIndex = 0;
            txtField1.Visible = false;
            lblField3.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigurePhoneme()
        {
            lblTitle.Text = "Insert Phoneme";
            lblDescription.Text = "Specify exact pronunciation using phonetic alphabet.";
            lblField1.Text = "Alphabet:";
            lblField1.Visible = true;
            cmbField1.Visible = true;
            cmbField1.Items.AddRange(new object[] { "ipa", "sapi", "ups" });
            cmbField1.SelectedIndex = 0;
            lblField2.Text = "Phonetic string (ph):";
            lblField2.Visible = true;
            txtField1.Visible = true;
            // Left empty on purpose, so BuildPhonemeTag warns unless the user types a phonetic
            // string.
            txtField1.Text = "";
            lblField3.Visible = false;
            cmbField2.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureSub()
        {
            lblTitle.Text = "Insert Substitution";
            lblDescription.Text = "Replace abbreviation with spoken text (e.g. W3C → World Wide Web Consortium).";
            lblField1.Text = "Alias (spoken text):";
            lblField1.Visible = true;
            // Sub uses the text box alone; no combo is shown, so its builder never reads
            // cmbField1.
            txtField1.Visible = true;
            txtField1.Text = "";
            cmbField1.Visible = false;
            lblField2.Visible = false;
            cmbField2.Visible = false;
            lblField3.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureBookmark()
        {
            lblTitle.Text = "Insert Bookmark";
            lblDescription.Text = "Insert a named position marker in the audio stream.";
            lblField1.Text = "Bookmark name:";
            lblField1.Visible = true;
            txtField1.Visible = true;
            txtField1.Text = "mark1";
            cmbField1.Visible = false;
            lblField2.Visible = false;
            cmbField2.Visible = false;
            lblField3.Visible = false;
            txtField2.Visible = false;
        }

        private void ConfigureAudio()
        {
            lblTitle.Text = "Insert Audio";
            lblDescription.Text = "Insert an audio file by URL.";
            lblField1.Text = "Audio URL (src):";
            lblField1.Visible = true;
            txtField1.Visible = true;
            // This prefill counts as missing: BuildAudioTag rejects it unchanged.
            txtField1.Text = "https://";
            cmbField1.Visible = false;
            lblField2.Visible = false;
            cmbField2.Visible = false;
            lblField3.Visible = false;
            txtField2.Visible = false;
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            // A builder may show a warning and return "" for a missing required field.
            GeneratedTag = BuildTag();
            // On an empty tag the dialog stays open with its current values, so the user can fill
            // the field and press Insert again.
            if (!string.IsNullOrEmpty(GeneratedTag))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private string BuildTag()
        {
            // Must mirror the cases in ConfigureForElement; each builder assumes the fields its
            // Configure method showed.
            switch (_elementType)
            {
                case SsmlElementType.Break:
                    return BuildBreakTag();
                case SsmlElementType.Silence:
                    return BuildSilenceTag();
                case SsmlElementType.Emphasis:
                    return BuildEmphasisTag();
                case SsmlElementType.SayAs:
                    return BuildSayAsTag();
                case SsmlElementType.Phoneme:
                    return BuildPhonemeTag();
                case SsmlElementType.Sub:
                    return BuildSubTag();
                case SsmlElementType.Bookmark:
                    return BuildBookmarkTag();
                case SsmlElementType.Audio:
                    return BuildAudioTag();
                default:
                    return "";
            }
        }

        private string BuildBreakTag()
        {
            // Time wins only when the marker or no item is selected; for example, the marker with
            // "1s" gives <break time="1s"/>, "strong" gives <break strength="strong"/> and ignores
            // the time, and the marker with an empty box falls back to 500ms.
            var strength = cmbField1.SelectedItem?.ToString() ?? "";
            var time = txtField1.Text.Trim();
            if (!string.IsNullOrEmpty(time) && (strength == "(use time instead)" || string.IsNullOrEmpty(strength)))
                return $"<break time=\"{EscapeAttr(time)}\"/>";
            else if (strength != "(use time instead)" && !string.IsNullOrEmpty(strength))
                return $"<break strength=\"{EscapeAttr(strength)}\"/>";
            else
                return "<break time=\"500ms\"/>";
        }

        private string BuildSilenceTag()
        {
            // Falls back to the first listed type when nothing is selected; an empty duration
            // becomes 200ms, so "Leading" with a blank box gives type="Leading" value="200ms".
            var type = cmbField1.SelectedItem?.ToString() ?? "Sentenceboundary";
            var value = txtField1.Text.Trim();
            if (string.IsNullOrEmpty(value)) value = "200ms";
            return $"<mstts:silence type=\"{EscapeAttr(type)}\" value=\"{EscapeAttr(value)}\"/>";
        }

        private string BuildEmphasisTag()
        {
            var level = cmbField1.SelectedItem?.ToString() ?? "moderate";
            // Attribute values go through EscapeAttr, while element text goes through
            // SecurityElement.Escape, which also escapes apostrophes.
            var textContent = !string.IsNullOrEmpty(_selectedText) ? _selectedText : "[your text]";
            return $"<emphasis level=\"{EscapeAttr(level)}\">{System.Security.SecurityElement.Escape(textContent)}</emphasis>";
        }

        private string BuildSayAsTag()
        {
            var interpretAs = cmbField1.SelectedItem?.ToString() ?? "cardinal";
            var textContent = !string.IsNullOrEmpty(_selectedText) ? _selectedText : "[your text]";
            string formatAttr = "";
            // formatAttr carries its own leading space, so when it stays empty the tag has no
            // stray space; "date" with "dmy" yields <say-as interpret-as="date"
            // format="dmy">text</say-as>.
            if (interpretAs == "date" && cmbField2.SelectedItem != null)
                formatAttr = $" format=\"{EscapeAttr(cmbField2.SelectedItem.ToString())}\"";
            return $"<say-as interpret-as=\"{EscapeAttr(interpretAs)}\"{formatAttr}>{System.Security.SecurityElement.Escape(textContent)}</say-as>";
        }

        private string BuildPhonemeTag()
        {
            var alphabet = cmbField1.SelectedItem?.ToString() ?? "ipa";
            var ph = txtField1.Text.Trim();
            var textContent = !string.IsNullOrEmpty(_selectedText) ? _selectedText : "[your text]";
            // An empty ph returns "" after the warning, which keeps the dialog open instead of
            // inserting a phoneme without a pronunciation.
            if (string.IsNullOrEmpty(ph))
            {
                MessageBox.Show("Please enter the phonetic string.", "Missing Field", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            return $"<phoneme alphabet=\"{EscapeAttr(alphabet)}\" ph=\"{EscapeAttr(ph)}\">{System.Security.SecurityElement.Escape(textContent)}</phoneme>";
        }

        private string BuildSubTag()
        {
            var alias = txtField1.Text.Trim();
            // Uses its own placeholder text instead of the "[your text]" used by the other
            // builders.
            var textContent = !string.IsNullOrEmpty(_selectedText) ? _selectedText : "[abbreviation]";
            if (string.IsNullOrEmpty(alias))
            {
                MessageBox.Show("Please enter the alias (spoken text).", "Missing Field", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            return $"<sub alias=\"{EscapeAttr(alias)}\">{System.Security.SecurityElement.Escape(textContent)}</sub>";
        }

        private string BuildBookmarkTag()
        {
            var markName = txtField1.Text.Trim();
            // A blank name silently falls back to mark1 rather than warning.
            if (string.IsNullOrEmpty(markName)) markName = "mark1";
            return $"<bookmark mark=\"{EscapeAttr(markName)}\"/>";
        }

        private string BuildAudioTag()
        {
            var src = txtField1.Text.Trim();
            // Only emptiness and the untouched prefill are checked; any other text is accepted as
            // the src.
            if (string.IsNullOrEmpty(src) || src == "https://")
            {
                MessageBox.Show("Please enter the audio URL.", "Missing Field", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            return $"<audio src=\"{EscapeAttr(src)}\"/>";
        }

        private static string EscapeAttr(string value)
        {
            // The ampersand must be replaced first; otherwise the entities added by the later
            // replacements would be escaped again. For example, a"b<c becomes a&quot;b&lt;c.
            // Apostrophes are left as is, because every attribute here is wrapped in double
            // quotes.
            return value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {
            // Wired to pnlHeader.Paint in InitializeComponent; it fills the whole client rectangle
            // on each repaint.
            AppTheme.PaintGradientHeader(e, pnlHeader.ClientRectangle);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it also releases the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking is applied from the last added control to the first, so the footer docks at the
        /// bottom and the header at the top, and the content panel fills the space between them.
        /// lblField3 and txtField2 sit at the same positions as lblField2 and cmbField2, so only
        /// one pair should be visible at a time.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTip1 = new ToolTip(components);
            pnlHeader = new Panel();
            lblTitle = new Label();
            pnlContent = new Panel();
            lblDescription = new Label();
            lblField1 = new Label();
            cmbField1 = new ComboBox();
            txtField1 = new TextBox();
            lblField2 = new Label();
            cmbField2 = new ComboBox();
            lblField3 = new Label();
            txtField2 = new TextBox();
            pnlFooter = new Panel();
            btnInsert = new Button();
            btnCancel = new Button();
            pnlHeader.SuspendLayout();
            pnlContent.SuspendLayout();
            pnlFooter.SuspendLayout();
            SuspendLayout();
            // pnlHeader
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(16, 0, 16, 0);
            pnlHeader.Size = new Size(400, 44);
            pnlHeader.TabIndex = 0;
            pnlHeader.Paint += pnlHeader_Paint;
            // lblTitle
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = AppTheme.FontHeading;
            lblTitle.ForeColor = AppTheme.TextOnDark;
            lblTitle.Location = new Point(16, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(368, 44);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Insert Element";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // pnlContent
            pnlContent.BackColor = AppTheme.Surface;
            pnlContent.Controls.Add(txtField2);
            pnlContent.Controls.Add(lblField3);
            pnlContent.Controls.Add(cmbField2);
            pnlContent.Controls.Add(lblField2);
            pnlContent.Controls.Add(txtField1);
            pnlContent.Controls.Add(cmbField1);
            pnlContent.Controls.Add(lblField1);
            pnlContent.Controls.Add(lblDescription);
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Location = new Point(0, 44);
            pnlContent.Name = "pnlContent";
            pnlContent.Padding = new Padding(16, 12, 16, 8);
            pnlContent.Size = new Size(400, 216);
            pnlContent.TabIndex = 1;
            // lblDescription
            lblDescription.AutoSize = true;
            lblDescription.Font = AppTheme.FontBody;
            lblDescription.ForeColor = AppTheme.TextSecondary;
            lblDescription.Location = new Point(16, 12);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new Size(200, 15);
            lblDescription.TabIndex = 0;
            lblDescription.Text = "Description";
            // lblField1
            lblField1.AutoSize = true;
            lblField1.Font = AppTheme.FontSubheadBold;
            lblField1.ForeColor = AppTheme.TextPrimary;
            lblField1.Location = new Point(16, 40);
            lblField1.Name = "lblField1";
            lblField1.Size = new Size(50, 15);
            lblField1.TabIndex = 1;
            lblField1.Text = "Field 1:";
            // cmbField1
            cmbField1.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbField1.Font = AppTheme.FontSubheading;
            cmbField1.FormattingEnabled = true;
            cmbField1.Location = new Point(16, 60);
            cmbField1.Name = "cmbField1";
            cmbField1.Size = new Size(368, 28);
            cmbField1.TabIndex = 2;
            // txtField1
            txtField1.Font = AppTheme.FontSubheading;
            txtField1.Location = new Point(16, 100);
            txtField1.Name = "txtField1";
            txtField1.Size = new Size(368, 27);
            txtField1.TabIndex = 3;
            // lblField2
            lblField2.AutoSize = true;
            lblField2.Font = AppTheme.FontSubheadBold;
            lblField2.ForeColor = AppTheme.TextPrimary;
            lblField2.Location = new Point(16, 135);
            lblField2.Name = "lblField2";
            lblField2.Size = new Size(50, 15);
            lblField2.TabIndex = 4;
            lblField2.Text = "Field 2:";
            // cmbField2
            cmbField2.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbField2.Font = AppTheme.FontSubheading;
            cmbField2.FormattingEnabled = true;
            cmbField2.Location = new Point(16, 155);
            cmbField2.Name = "cmbField2";
            cmbField2.Size = new Size(368, 28);
            cmbField2.TabIndex = 5;
            // lblField3
            lblField3.AutoSize = true;
            lblField3.Font = AppTheme.FontSubheadBold;
            lblField3.ForeColor = AppTheme.TextPrimary;
            lblField3.Location = new Point(16, 135);
            lblField3.Name = "lblField3";
            lblField3.Size = new Size(50, 15);
            lblField3.TabIndex = 6;
            lblField3.Text = "Field 3:";
            lblField3.Visible = false;
            // txtField2
            txtField2.Font = AppTheme.FontSubheading;
            txtField2.Location = new Point(16, 155);
            txtField2.Name = "txtField2";
            txtField2.Size = new Size(368, 27);
            txtField2.TabIndex = 7;
            txtField2.Visible = false;
            // pnlFooter
            pnlFooter.BackColor = AppTheme.SurfaceAlt;
            pnlFooter.Controls.Add(btnInsert);
            pnlFooter.Controls.Add(btnCancel);
            pnlFooter.Dock = DockStyle.Bottom;
            pnlFooter.Location = new Point(0, 210);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Padding = new Padding(16, 8, 16, 8);
            pnlFooter.Size = new Size(400, 50);
            pnlFooter.TabIndex = 2;
            // btnInsert
            btnInsert.Anchor = AnchorStyles.Right;
            btnInsert.Location = new Point(270, 8);
            btnInsert.Name = "btnInsert";
            btnInsert.Size = new Size(114, 34);
            btnInsert.TabIndex = 0;
            btnInsert.Text = "Insert";
            btnInsert.Click += btnInsert_Click;
            toolTip1.SetToolTip(btnInsert, "Insert the SSML tag into your text");
            // btnCancel
            btnCancel.Anchor = AnchorStyles.Right;
            btnCancel.Location = new Point(150, 8);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(114, 34);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.Click += btnCancel_Click;
            // frmInsertSsmlElement
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = AppTheme.Surface;
            ClientSize = new Size(400, 260);
            Controls.Add(pnlContent);
            Controls.Add(pnlHeader);
            Controls.Add(pnlFooter);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmInsertSsmlElement";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Insert SSML Element";
            pnlHeader.ResumeLayout(false);
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            pnlFooter.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
