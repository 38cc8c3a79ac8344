using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities.Windows.Exception {
    partial class ExceptionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private PictureBox m_errorIconPictureBox;
        private Label m_reasonLabel;
        private Label m_reasonTextLabel;
        private Button m_closeButton;
        private TableLayoutPanel m_formTableLayoutPanel;
        private TextBox m_exceptionTextBox;
        private Button m_copyToClipboardButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.m_reasonLabel = new System.Windows.Forms.Label();
            this.m_reasonTextLabel = new System.Windows.Forms.Label();
            this.m_closeButton = new System.Windows.Forms.Button();
            this.m_copyToClipboardButton = new System.Windows.Forms.Button();
            this.m_formTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_errorIconPictureBox = new System.Windows.Forms.PictureBox();
            this.m_exceptionTextBox = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label unexpectedErrorLabel;
            System.Windows.Forms.TableLayoutPanel reasonTableLayoutPanel;
            System.Windows.Forms.TableLayoutPanel buttonsTableLayoutPanel;
            System.Windows.Forms.GroupBox exceptionDetailsGroupBox;
            unexpectedErrorLabel = new System.Windows.Forms.Label();
            reasonTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            buttonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            exceptionDetailsGroupBox = new System.Windows.Forms.GroupBox();
            reasonTableLayoutPanel.SuspendLayout();
            buttonsTableLayoutPanel.SuspendLayout();
            this.m_formTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorIconPictureBox)).BeginInit();
            exceptionDetailsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // unexpectedErrorLabel
            // 
            unexpectedErrorLabel.AutoSize = true;
            this.m_formTableLayoutPanel.SetColumnSpan(unexpectedErrorLabel, 2);
            unexpectedErrorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            unexpectedErrorLabel.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            unexpectedErrorLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            unexpectedErrorLabel.Location = new System.Drawing.Point(44, 4);
            unexpectedErrorLabel.Margin = new System.Windows.Forms.Padding(4);
            unexpectedErrorLabel.Name = "m_unexpectedErrorLabel";
            unexpectedErrorLabel.Size = new System.Drawing.Size(515, 30);
            unexpectedErrorLabel.TabIndex = 0;
            unexpectedErrorLabel.Text = "An unexpected error occurred";
            // 
            // reasonTableLayoutPanel
            // 
            reasonTableLayoutPanel.AutoSize = true;
            reasonTableLayoutPanel.ColumnCount = 2;
            this.m_formTableLayoutPanel.SetColumnSpan(reasonTableLayoutPanel, 2);
            reasonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            reasonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            reasonTableLayoutPanel.Controls.Add(this.m_reasonLabel, 0, 0);
            reasonTableLayoutPanel.Controls.Add(this.m_reasonTextLabel, 1, 0);
            reasonTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            reasonTableLayoutPanel.Location = new System.Drawing.Point(40, 38);
            reasonTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            reasonTableLayoutPanel.Name = "m_reasonTableLayoutPanel";
            reasonTableLayoutPanel.RowCount = 1;
            reasonTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            reasonTableLayoutPanel.Size = new System.Drawing.Size(523, 50);
            reasonTableLayoutPanel.TabIndex = 5;
            // 
            // m_reasonLabel
            // 
            this.m_reasonLabel.AutoSize = true;
            this.m_reasonLabel.Location = new System.Drawing.Point(4, 4);
            this.m_reasonLabel.Margin = new System.Windows.Forms.Padding(4);
            this.m_reasonLabel.Name = "m_reasonLabel";
            this.m_reasonLabel.Size = new System.Drawing.Size(48, 13);
            this.m_reasonLabel.TabIndex = 0;
            this.m_reasonLabel.Text = "Reason:";
            // 
            // m_reasonTextLabel
            // 
            this.m_reasonTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_reasonTextLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_reasonTextLabel.Location = new System.Drawing.Point(60, 4);
            this.m_reasonTextLabel.Margin = new System.Windows.Forms.Padding(4);
            this.m_reasonTextLabel.Name = "m_reasonTextLabel";
            this.m_reasonTextLabel.Size = new System.Drawing.Size(459, 42);
            this.m_reasonTextLabel.TabIndex = 1;
            this.m_reasonTextLabel.Text = "<Error>";
            // 
            // buttonsTableLayoutPanel
            // 
            buttonsTableLayoutPanel.ColumnCount = 3;
            this.m_formTableLayoutPanel.SetColumnSpan(buttonsTableLayoutPanel, 3);
            buttonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            buttonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            buttonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            buttonsTableLayoutPanel.Controls.Add(this.m_closeButton, 2, 0);
            buttonsTableLayoutPanel.Controls.Add(this.m_copyToClipboardButton, 1, 0);
            buttonsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonsTableLayoutPanel.Location = new System.Drawing.Point(3, 504);
            buttonsTableLayoutPanel.Name = "m_buttonsTableLayoutPanel";
            buttonsTableLayoutPanel.RowCount = 1;
            buttonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            buttonsTableLayoutPanel.Size = new System.Drawing.Size(557, 31);
            buttonsTableLayoutPanel.TabIndex = 0;
            // 
            // m_closeButton
            // 
            this.m_closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_closeButton.AutoSize = true;
            this.m_closeButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_closeButton.Location = new System.Drawing.Point(474, 3);
            this.m_closeButton.Name = "m_closeButton";
            this.m_closeButton.Size = new System.Drawing.Size(80, 25);
            this.m_closeButton.TabIndex = 0;
            this.m_closeButton.Text = "Close";
            this.m_closeButton.UseVisualStyleBackColor = false;
            // 
            // m_copyToClipboardButton
            // 
            this.m_copyToClipboardButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_copyToClipboardButton.AutoSize = true;
            this.m_copyToClipboardButton.Location = new System.Drawing.Point(357, 3);
            this.m_copyToClipboardButton.Name = "m_copyToClipboardButton";
            this.m_copyToClipboardButton.Size = new System.Drawing.Size(111, 25);
            this.m_copyToClipboardButton.TabIndex = 1;
            this.m_copyToClipboardButton.Text = "Copy to Clipboard";
            this.m_copyToClipboardButton.UseVisualStyleBackColor = true;
            this.m_copyToClipboardButton.Click += new System.EventHandler(this.OnClickCopyToClipboard);
            // 
            // m_formTableLayoutPanel
            // 
            this.m_formTableLayoutPanel.AutoSize = true;
            this.m_formTableLayoutPanel.ColumnCount = 3;
            this.m_formTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.m_formTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_formTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.m_formTableLayoutPanel.Controls.Add(buttonsTableLayoutPanel, 0, 3);
            this.m_formTableLayoutPanel.Controls.Add(this.m_errorIconPictureBox, 0, 0);
            this.m_formTableLayoutPanel.Controls.Add(exceptionDetailsGroupBox, 0, 2);
            this.m_formTableLayoutPanel.Controls.Add(unexpectedErrorLabel, 1, 0);
            this.m_formTableLayoutPanel.Controls.Add(reasonTableLayoutPanel, 1, 1);
            this.m_formTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_formTableLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this.m_formTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_formTableLayoutPanel.Name = "m_formTableLayoutPanel";
            this.m_formTableLayoutPanel.RowCount = 4;
            this.m_formTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_formTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.m_formTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_formTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_formTableLayoutPanel.Size = new System.Drawing.Size(560, 538);
            this.m_formTableLayoutPanel.TabIndex = 0;
            // 
            // m_errorIconPictureBox
            // 
            this.m_errorIconPictureBox.Location = new System.Drawing.Point(4, 4);
            this.m_errorIconPictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.m_errorIconPictureBox.Name = "m_errorIconPictureBox";
            this.m_formTableLayoutPanel.SetRowSpan(this.m_errorIconPictureBox, 2);
            this.m_errorIconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.m_errorIconPictureBox.TabIndex = 3;
            this.m_errorIconPictureBox.TabStop = false;
            // 
            // exceptionDetailsGroupBox
            // 
            this.m_formTableLayoutPanel.SetColumnSpan(exceptionDetailsGroupBox, 3);
            exceptionDetailsGroupBox.Controls.Add(this.m_exceptionTextBox);
            exceptionDetailsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            exceptionDetailsGroupBox.Location = new System.Drawing.Point(3, 91);
            exceptionDetailsGroupBox.Name = "m_exceptionDetailsGroupBox";
            exceptionDetailsGroupBox.Padding = new System.Windows.Forms.Padding(16, 10, 16, 16);
            exceptionDetailsGroupBox.Size = new System.Drawing.Size(557, 407);
            exceptionDetailsGroupBox.TabIndex = 1;
            exceptionDetailsGroupBox.TabStop = false;
            exceptionDetailsGroupBox.Text = "Exception Details";
            // 
            // m_exceptionTextBox
            // 
            this.m_exceptionTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.m_exceptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_exceptionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_exceptionTextBox.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_exceptionTextBox.Location = new System.Drawing.Point(16, 25);
            this.m_exceptionTextBox.Multiline = true;
            this.m_exceptionTextBox.Name = "m_exceptionTextBox";
            this.m_exceptionTextBox.ReadOnly = true;
            this.m_exceptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.m_exceptionTextBox.Size = new System.Drawing.Size(525, 366);
            this.m_exceptionTextBox.TabIndex = 0;
            this.m_exceptionTextBox.WordWrap = false;
            // 
            // ExceptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.m_closeButton;
            this.ClientSize = new System.Drawing.Size(584, 562);
            this.Controls.Add(this.m_formTableLayoutPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "ExceptionForm";
            this.Padding = new System.Windows.Forms.Padding(12);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Unhandled Exception";
            this.TopMost = true;
            reasonTableLayoutPanel.ResumeLayout(false);
            reasonTableLayoutPanel.PerformLayout();
            buttonsTableLayoutPanel.ResumeLayout(false);
            buttonsTableLayoutPanel.PerformLayout();
            this.m_formTableLayoutPanel.ResumeLayout(false);
            this.m_formTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorIconPictureBox)).EndInit();
            exceptionDetailsGroupBox.ResumeLayout(false);
            exceptionDetailsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
