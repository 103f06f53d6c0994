/*
 * Shows a fixed-size, centred fatal-error dialog with an image, a long fixed message and one
 * button. The caller stores the error text with SetErrorDetails, and the button puts that text,
 * headed by DrawHelper's exception data, on the clipboard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class Bomb : System.Windows.Forms.Form
{
	private System.Windows.Forms.PictureBox pictureBox1;

	private System.Windows.Forms.Label message;

	private System.Windows.Forms.Button button1;

	private string clipboard_data;

	private System.ComponentModel.IContainer components;

	public Bomb()
	{
		this.InitializeComponent();
		this.message.Text = "The simulator has encountered a fatal exception, and will have to exit now. The details of the error have been logged to the file crash.txt in the simulator's directory. Copies of your configuration files were also saved, with a prefix of \"Crash\" and the current UTC date/time. You can copy the error details onto the clipboard by pushing the button below. Please post this information to the exceptions thread at the top of the Bug Reports forum, along with the crash copies of your profile and configuration files, and a brief description of what you/the program was doing at the time the problem happened. DO NOT CREATE A NEW THREAD FOR THIS INFORMATION, THERE IS ALREADY AN EXCEPTIONS THREAD SET UP FOR THIS. CREATING A NEW THREAD WILL RESULT IN A WARNING BEING ISSUED TO YOUR FORUM ACCOUNT. We apologize for any inconvenience this crash caused, and hopefully the information you provide will help eliminate the problem.";
	}

	/// <summary>
	/// Builds the clipboard text as DrawHelper's exception data, a CRLF, then the given text. A
	/// second call replaces the earlier text rather than adding to it.
	/// </summary>
	public void SetErrorDetails(string exception)
	{
		this.clipboard_data = DrawHelper.GetExceptionData() + "\r\n";
		this.clipboard_data += exception;
	}

	private void button1_Click(object sender, System.EventArgs e)
	{
		// Passing true asks the clipboard to keep the text after this process exits, so the copied
		// details stay available once the application has closed.
		System.Windows.Forms.Clipboard.SetDataObject(this.clipboard_data, true);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Bomb));
		this.message = new System.Windows.Forms.Label();
		this.button1 = new System.Windows.Forms.Button();
		this.pictureBox1 = new System.Windows.Forms.PictureBox();
		((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
		base.SuspendLayout();
		this.message.Location = new System.Drawing.Point(203, 9);
		this.message.Name = "message";
		this.message.Size = new System.Drawing.Size(404, 166);
		this.message.TabIndex = 1;
		this.message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.button1.Image = (System.Drawing.Image)componentResourceManager.GetObject("button1.Image");
		this.button1.Location = new System.Drawing.Point(196, 190);
		this.button1.Name = "button1";
		this.button1.Size = new System.Drawing.Size(226, 33);
		this.button1.TabIndex = 3;
		this.button1.Text = "       Copy exception text to Clipboard";
		this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.button1.UseVisualStyleBackColor = true;
		this.button1.Click += new System.EventHandler(this.button1_Click);
		this.pictureBox1.Image = (System.Drawing.Image)componentResourceManager.GetObject("pictureBox1.Image");
		this.pictureBox1.Location = new System.Drawing.Point(9, 34);
		this.pictureBox1.Name = "pictureBox1";
		this.pictureBox1.Size = new System.Drawing.Size(188, 166);
		this.pictureBox1.TabIndex = 0;
		this.pictureBox1.TabStop = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(619, 235);
		base.Controls.Add(this.button1);
		base.Controls.Add(this.message);
		base.Controls.Add(this.pictureBox1);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "Bomb";
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Fatal Error";
		((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
		base.ResumeLayout(false);
	}
}
