/*
 * Base editor for one LocationInfo held in CurrentCity. SetCity clears the text boxes, lets
 * subclasses fill them through LoadDisplayName and then disables Save. Every text change calls
 * ValidateInputs, which checks each enabled TextBox against the regex stored under its Name,
 * raises the validated callbacks and enables Save only when all boxes match. Pressing Save writes
 * the boxes back through SaveDisplayName, raises the saved callbacks and asks the change listener
 * to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

internal class CityControl : UserControl
{
	public delegate void ControlChangedHandler();

	public delegate void ValidatedHandler();

	/// <summary>
	/// The name must start with a letter and then contain only letters, spaces and . ' / &amp; , -.
	/// So "St. Louis" matches and "1st Street" does not.
	/// </summary>
	protected static readonly Regex CityNamePattern = new Regex("^[a-z]([a-z \\.'/&,\\-])*?$", RegexOptions.IgnoreCase);

	/// <summary>
	/// The optional group also matches empty text, so the LDL name may be left blank.
	/// </summary>
	protected static readonly Regex LdlNamePattern = new Regex("^([a-z][a-z \\.'/&,\\-]*)?$", RegexOptions.IgnoreCase);

	/// <summary>
	/// Exactly four letters or digits, such as "AB12". Three or five characters fail.
	/// </summary>
	protected static readonly Regex FourCharacterCodePattern = new Regex("^([a-z0-9]){4}$", RegexOptions.IgnoreCase);

	protected static readonly Regex StatePattern = new Regex("^([a-z]){2}$", RegexOptions.IgnoreCase);

	protected static readonly Regex ThreeDigitPattern = new Regex("^([0-9]){3}$", RegexOptions.IgnoreCase);

	/// <summary>
	/// Accepts 65.00 through 130.59, always with two decimals whose first digit is 0 to 5. So
	/// "97.45" matches, while "130.60", "64.99" and "97.4" fail.
	/// </summary>
	protected static readonly Regex LongitudePattern = new Regex("^(6[5-9]|[7-9]\\d|1[0-2]\\d|130)\\.[0-5]\\d$");

	/// <summary>
	/// Same form as longitude but for 15.00 through 55.59. For example "42.30" matches and "56.00"
	/// fails.
	/// </summary>
	protected static readonly Regex LatitudePattern = new Regex("^(1[5-9]|[2-4]\\d|5[0-5])\\.[0-5]\\d$");

	private IContainer components;

	protected Button btnSave;

	private bool isValid;

	public IListSource changeListener;

	private ValidatedHandler validated;

	private ControlChangedHandler saved;

	protected LocationInfo CurrentCity;

	protected Dictionary<string, Regex> Validators;

	public CityControl()
	{
		InitializeComponent();
		isValid = false;
		Validators = new Dictionary<string, Regex>();
	}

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
		btnSave = new System.Windows.Forms.Button();
		SuspendLayout();
		btnSave.Enabled = false;
		btnSave.Location = new System.Drawing.Point(200, 2);
		btnSave.Name = "btnSave";
		btnSave.Size = new System.Drawing.Size(57, 23);
		btnSave.TabIndex = 9;
		btnSave.Text = "Save";
		btnSave.UseVisualStyleBackColor = true;
		btnSave.Click += new System.EventHandler(btnSave_Click);
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(btnSave);
		Name = "CityControl";
		Size = new System.Drawing.Size(261, 28);
		ResumeLayout(false);
	}

	/// <summary>
	/// This is a lock-free add. The new combined delegate is only stored if the field still holds
	/// the value that was read; otherwise the loop retries with the newer value, so a concurrent
	/// add or remove is not lost.
	/// </summary>
	public void AddValidated(ValidatedHandler handler)
	{
		ValidatedHandler current = validated;
		ValidatedHandler original;
		do
		{
			original = current;
			ValidatedHandler value = (ValidatedHandler)System.Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref validated, value, original);
		}
		while (current != original);
	}

	public void RemoveValidated(ValidatedHandler handler)
	{
		ValidatedHandler current = validated;
		ValidatedHandler original;
		do
		{
			original = current;
			ValidatedHandler value = (ValidatedHandler)System.Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref validated, value, original);
		}
		while (current != original);
	}

	protected virtual void OnValidated()
	{
		if (validated != null)
		{
			validated();
		}
	}

	public void AddSaved(ControlChangedHandler handler)
	{
		ControlChangedHandler current = saved;
		ControlChangedHandler original;
		do
		{
			original = current;
			ControlChangedHandler value = (ControlChangedHandler)System.Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref saved, value, original);
		}
		while (current != original);
	}

	public void RemoveSaved(ControlChangedHandler handler)
	{
		ControlChangedHandler current = saved;
		ControlChangedHandler original;
		do
		{
			original = current;
			ControlChangedHandler value = (ControlChangedHandler)System.Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref saved, value, original);
		}
		while (current != original);
	}

	protected virtual void OnSaved()
	{
		if (saved != null)
		{
			saved();
		}
	}

	protected void OnInputChanged(object sender, EventArgs e)
	{
		ValidateInputs();
		// Save follows the latest validation result, so any invalid enabled box keeps it disabled.
		btnSave.Enabled = isValid;
	}

	private void ValidateInputs()
	{
		// Disabled boxes are skipped. Once a box fails, && skips the lookup and match for the
		// rest. A TextBox with no entry in Validators would make the dictionary indexer throw.
		isValid = true;
		foreach (Control control in Controls)
		{
			if (control is TextBox && control.Enabled)
			{
				isValid = isValid && Validators[control.Name].Match(control.Text).Success;
			}
		}
		// The validated callbacks run after every check, whatever the result. Listeners read the
		// outcome through IsValid.
		OnValidated();
	}

	public void ClearTextBoxes()
	{
		foreach (Control control in Controls)
		{
			if (control is TextBox)
			{
				((TextBox)control).Clear();
			}
		}
	}

	protected virtual void LoadDisplayName()
	{
	}

	protected virtual void SaveDisplayName()
	{
	}

	public void Save()
	{
		// Nothing is saved or announced while no city is set.
		if (CurrentCity != null)
		{
			SaveDisplayName();
			OnSaved();
		}
	}

	public bool IsValid()
	{
		return isValid;
	}

	private void DisplayCity()
	{
		if (CurrentCity == null)
		{
			// With no city, the whole control is disabled and emptied so nothing can be typed or
			// saved.
			base.Enabled = false;
			ClearTextBoxes();
			return;
		}
		base.Enabled = true;
		// The boxes are cleared before loading so that fields a subclass does not fill do not keep
		// the previous city's text.
		ClearTextBoxes();
		LoadDisplayName();
	}

	public LocationInfo GetCity()
	{
		return CurrentCity;
	}

	public void SetCity(LocationInfo city)
	{
		CurrentCity = city;
		DisplayCity();
		// Loading text into the boxes fires TextChanged, which can enable Save. Disabling it here
		// keeps Save off until the user actually edits something.
		btnSave.Enabled = false;
	}

	public IListSource GetChangeListener()
	{
		return changeListener;
	}

	public void SetChangeListener(IListSource listener)
	{
		changeListener = listener;
	}

	private void btnSave_Click(object sender, EventArgs e)
	{
		Save();
		// Save stays disabled after saving until the next edit revalidates.
		btnSave.Enabled = false;
		if (changeListener != null)
		{
			changeListener.Reload();
		}
	}
}
