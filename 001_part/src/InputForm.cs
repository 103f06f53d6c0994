/*
 * Shows a fixed-size modal prompt with one text box and OK and Cancel buttons. Each change to the
 * text is rechecked with the supplied INameChecker, which decides whether OK is enabled. The
 * caller builds the form, may set a length limit and starting text, shows it, then reads the
 * answer through GetInput.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for a name. OK is enabled only while the checker accepts the typed text, so a dialog that
/// returns OK always holds a valid name.
/// </summary>
internal sealed class InputForm : Form
{
    private INameChecker checker;
    private IContainer components;
    private Label lblPrompt;
    private TextBox tbInput;
    private Button btnOK;
    private Button btnCancel;

    public InputForm(string title, string prompt, INameChecker checker)
    {
        this.InitializeComponent();
        this.checker = checker;
        this.Text = title;
        this.lblPrompt.Text = prompt;
        // The handler is attached only after InitializeComponent, so no check runs during
        // construction and OK keeps its designer-set disabled state.
        this.tbInput.TextChanged += new EventHandler(this.tbInput_TextChanged);
    }

    private void tbInput_TextChanged(object sender, EventArgs e)
    {
        this.btnOK.Enabled = this.checker.IsValidName(this.tbInput.Text);
    }

    public void SetMaxLength(int length)
    {
        // MaxLength limits only what the user types, so text given to SetInitialText is not
        // shortened by it.
        this.tbInput.MaxLength = length;
    }

    public string GetInput()
    {
        return this.tbInput.Text;
    }

    /// <summary>
    /// Sets the starting text; it runs the check like typing does.
    /// </summary>
    public void SetInitialText(string text)
    {
        this.tbInput.Text = text;
        // Selecting all of the starting text lets the first keystroke replace it.
        this.tbInput.SelectAll();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lblPrompt = new Label();
        this.tbInput = new TextBox();
        this.btnOK = new Button();
        this.btnCancel = new Button();
        base.SuspendLayout();

        // lblPrompt
        this.lblPrompt.Location = new Point(12, 9);
        this.lblPrompt.Name = "lblPrompt";
        this.lblPrompt.Size = new Size(0x10c, 0x2a);
        this.lblPrompt.TabIndex = 2;

        // tbInput
        this.tbInput.Location = new Point(12, 0x39);
        this.tbInput.Name = "tbInput";
        this.tbInput.Size = new Size(0x10c, 20);
        this.tbInput.TabIndex = 0;

        // btnOK
        // Disabled until the checker accepts the text.
        this.btnOK.DialogResult = DialogResult.OK;
        this.btnOK.Enabled = false;
        this.btnOK.Location = new Point(0x74, 0x55);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new Size(0x4b, 0x17);
        this.btnOK.TabIndex = 1;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;

        // btnCancel
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(0xcd, 0x55);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(0x4b, 0x17);
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;

        // InputForm
        base.AcceptButton = this.btnOK;
        base.CancelButton = this.btnCancel;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(0x124, 0x78);
        base.Controls.Add(this.lblPrompt);
        base.Controls.Add(this.tbInput);
        base.Controls.Add(this.btnOK);
        base.Controls.Add(this.btnCancel);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "InputForm";
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
