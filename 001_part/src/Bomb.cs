/*
 * Shows a fixed-size, centred "Fatal Error" dialog with an image, a long fixed message and one
 * button that copies the error details to the clipboard. The details are only set by
 * AppendDetails, so it has to be called before the user presses the button for there to be text to
 * copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class Bomb : Form
{
	private string details;

	private IContainer components;

	private PictureBox pictureBox1;

	private Label message;

	private Button button1;

	public Bomb()
	{
		InitializeComponent();
		// The message is set in code after InitializeComponent, so it replaces anything the
		// designer gave the label.
		message.Text = "The simulator has encountered a fatal exception, and will have to exit now. The details of the error have been logged to the file crash.txt in the simulator's directory. Copies of your configuration files were also saved, with a prefix of \"Crash\" and the current UTC date/time. You can copy the error details onto the clipboard by pushing the button below. Please post this information to the exceptions thread at the top of the Bug Reports forum, along with the crash copies of your profile and configuration files, and a brief description of what you/the program was doing at the time the problem happened. DO NOT CREATE A NEW THREAD FOR THIS INFORMATION, THERE IS ALREADY AN EXCEPTIONS THREAD SET UP FOR THIS. CREATING A NEW THREAD WILL RESULT IN A WARNING BEING ISSUED TO YOUR FORUM ACCOUNT. We apologize for any inconvenience this crash caused, and hopefully the information you provide will help eliminate the problem.";
	}

	public void AppendDetails(string exceptionText)
	{
		// Each call replaces any earlier details: the header from TextUtil.GetVersionText comes first,
		// then CRLF, then the exception text.
		details = TextUtil.GetVersionText() + "\r\n";
		details += exceptionText;
	}

	private void button1_Click(object sender, EventArgs e)
	{
		// Passing true keeps the text on the clipboard after the application exits, which matters
		// because this dialog comes just before the program exits.
		Clipboard.SetDataObject(details, true);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The button image, picture and window icon are read from the form's resources by these names,
	/// so renaming the controls also needs the resource keys renamed.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Bomb));
		message = new Label();
		button1 = new Button();
		pictureBox1 = new PictureBox();
		((ISupportInitialize)pictureBox1).BeginInit();
		base.SuspendLayout();
		message.Location = new System.Drawing.Point(203, 9);
		message.Name = "message";
		message.Size = new System.Drawing.Size(404, 166);
		message.TabIndex = 1;
		message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		button1.Image = (System.Drawing.Image)componentResourceManager.GetObject("button1.Image");
		button1.Location = new System.Drawing.Point(196, 190);
		button1.Name = "button1";
		button1.Size = new System.Drawing.Size(226, 33);
		button1.TabIndex = 3;
		button1.Text = "       Copy exception text to Clipboard";
		button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		button1.UseVisualStyleBackColor = true;
		button1.Click += new System.EventHandler(button1_Click);
		pictureBox1.Image = (System.Drawing.Image)componentResourceManager.GetObject("pictureBox1.Image");
		pictureBox1.Location = new System.Drawing.Point(9, 34);
		pictureBox1.Name = "pictureBox1";
		pictureBox1.Size = new System.Drawing.Size(188, 166);
		pictureBox1.TabIndex = 0;
		pictureBox1.TabStop = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(619, 235);
		base.Controls.Add(button1);
		base.Controls.Add(message);
		base.Controls.Add(pictureBox1);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "Bomb";
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		Text = "Fatal Error";
		((ISupportInitialize)pictureBox1).EndInit();
		base.ResumeLayout(false);
	}
}
