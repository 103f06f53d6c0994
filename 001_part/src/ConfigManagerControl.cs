/*
 * Keeps a list of page configurations in a list box and lets the user create, load, save, rename,
 * delete and mark one as default. Double-clicking an entry makes it the active TextUtil.Settings.
 * The configs list comes in through SetConfigList and is kept sorted, and list box rows match it
 * index by index. Each row's text is built by FormatEntry. The Save button's Enabled state doubles
 * as the "has selection" flag, so it must be updated before HasSelection is read. Create and Load
 * are disabled once 30 configs exist. SetConfigWindow must be called before a double-click is
 * handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// A UserControl that allows the user to manage multiple configurations, including the ability to
/// create, load, save, and rename configurations.
/// </summary>
sealed class ConfigManagerControl : UserControl, INameChecker
{
	/// <summary>
	/// A name must start with a letter and may then hold letters, digits and spaces: "Radar 2"
	/// passes, while "2Radar" and "" fail.
	/// </summary>
	static readonly Regex NameRegex = new Regex(@"^[a-zA-Z][ A-Za-z0-9]*$");  // used to validate name

	private IContainer components = null;
	private Button btnCreate;
	private Button btnLoad;
	private Button btnSave;
	private Button btnDefault;
	private Button btnRename;
	private Button btnDelete;
	private ListBox lbConfigs;
	private Label label1;
	private Label label2;
	/// <summary>
	/// Row i of lbConfigs shows configs[i]; create, rename and load re-sort this list and rebuild
	/// the rows so the two stay aligned.
	/// </summary>
	private List<PageConfig> configs;
	private ConfigWindow configWindow;

	public ConfigManagerControl()
	{
		this.InitializeComponent();
		this.lbConfigs.SelectedIndexChanged += new EventHandler(this.lbConfigs_SelectedIndexChanged);
		this.lbConfigs.DoubleClick += new EventHandler(this.lbConfigs_DoubleClick);
		// InitializeComponent already attached each button's own handler, so a click runs that
		// handler first and then returns focus to the list box.
		this.btnCreate.Click += this.btnSave_Click;
		this.btnDefault.Click += this.btnSave_Click;
		this.btnDelete.Click += this.btnSave_Click;
		this.btnLoad.Click += this.btnSave_Click;
		this.btnRename.Click += this.btnSave_Click;
		this.btnSave.Click += this.btnSave_Click;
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
		this.btnCreate = new Button();
		this.btnLoad = new Button();
		this.btnSave = new Button();
		this.btnDefault = new Button();
		this.btnRename = new Button();
		this.btnDelete = new Button();
		this.lbConfigs = new ListBox();
		this.label1 = new Label();
		this.label2 = new Label();
		base.SuspendLayout();
		this.btnCreate.Location = new Point(158, 3);
		this.btnCreate.Name = "btnCreate";
		this.btnCreate.Size = new Size(210, 23);
		this.btnCreate.TabIndex = 1;
		this.btnCreate.Text = "Create new Config...";
		this.btnCreate.UseVisualStyleBackColor = true;
		this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
		this.btnLoad.Location = new Point(158, 32);
		this.btnLoad.Name = "btnLoad";
		this.btnLoad.Size = new Size(210, 23);
		this.btnLoad.TabIndex = 1;
		this.btnLoad.Text = "Load Config file(s)/ConfigList file(s)...";
		this.btnLoad.UseVisualStyleBackColor = true;
		this.btnLoad.Click += new EventHandler(this.btnLoad_Click);
		this.btnSave.Enabled = false;
		this.btnSave.Location = new Point(158, 143);
		this.btnSave.Name = "btnSave";
		this.btnSave.Size = new Size(210, 23);
		this.btnSave.TabIndex = 1;
		this.btnSave.Text = "Save selected Config as file...";
		this.btnSave.UseVisualStyleBackColor = true;
		this.btnSave.Click += new EventHandler(this.btnSave_Click_1);
		this.btnDefault.Enabled = false;
		this.btnDefault.Location = new Point(158, 229);
		this.btnDefault.Name = "btnDefault";
		this.btnDefault.Size = new Size(210, 23);
		this.btnDefault.TabIndex = 1;
		this.btnDefault.Text = "Set selected as Simulator Default";
		this.btnDefault.UseVisualStyleBackColor = true;
		this.btnDefault.Click += new EventHandler(this.btnDefault_Click);
		this.btnRename.Enabled = false;
		this.btnRename.Location = new Point(158, 172);
		this.btnRename.Name = "btnRename";
		this.btnRename.Size = new Size(210, 23);
		this.btnRename.TabIndex = 1;
		this.btnRename.Text = "Rename selected...";
		this.btnRename.UseVisualStyleBackColor = true;
		this.btnRename.Click += new EventHandler(this.btnRename_Click);
		this.btnDelete.Enabled = false;
		this.btnDelete.Location = new Point(158, 201);
		this.btnDelete.Name = "btnDelete";
		this.btnDelete.Size = new Size(210, 23);
		this.btnDelete.TabIndex = 1;
		this.btnDelete.Text = "Delete selected";
		this.btnDelete.UseVisualStyleBackColor = true;
		this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
		this.lbConfigs.FormattingEnabled = true;
		this.lbConfigs.Location = new Point(3, 3);
		this.lbConfigs.Name = "lbConfigs";
		this.lbConfigs.Size = new Size(136, 251);
		this.lbConfigs.TabIndex = 2;
		this.label1.AutoSize = true;
		this.label1.Location = new Point(155, 84);
		this.label1.Name = "label1";
		this.label1.Size = new Size(111, 13);
		this.label1.TabIndex = 3;
		this.label1.Text = "[]  - The default config";
		this.label2.AutoSize = true;
		this.label2.Location = new Point(155, 102);
		this.label2.Name = "label2";
		this.label2.Size = new Size(205, 13);
		this.label2.TabIndex = 3;
		this.label2.Text = " *  - The config currently loaded in memory";
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(this.label2);
		base.Controls.Add(this.label1);
		base.Controls.Add(this.lbConfigs);
		base.Controls.Add(this.btnSave);
		base.Controls.Add(this.btnDelete);
		base.Controls.Add(this.btnRename);
		base.Controls.Add(this.btnDefault);
		base.Controls.Add(this.btnLoad);
		base.Controls.Add(this.btnCreate);
		base.Name = "ConfigManagerControl";
		base.Size = new Size(371, 255);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	private void lbConfigs_DoubleClick(object sender, EventArgs e)
	{
		if (this.lbConfigs.SelectedIndices.Count <= 0)
		{
			return;
		}
		int num = this.lbConfigs.SelectedIndices[0];
		// The entry marked as loaded is found by reference, not by name, so it must be the very
		// object held in TextUtil.Settings.
		int num2 = this.configs.FindIndex((PageConfig config) => object.ReferenceEquals(config, TextUtil.Settings));
		// Double-clicking the entry that is already loaded does nothing.
		if (num != num2)
		{
			bool flag = this.configWindow.HasUnvalidatedChanges();
			if (flag && MessageBox.Show("You have made changes that require validation. These changes WILL BE ERASED if you load a different configuration! Are you SURE you want to do this?", "Unvalidated changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				// Answering No clears the selection and leaves the current settings in place.
				this.lbConfigs.SelectedIndex = -1;
				return;
			}
			PageConfig previousConfig = TextUtil.Settings;
			PageConfig newConfig = this.GetSelectedConfig();
			TextUtil.Settings = newConfig;
			RadarLayer.SetBounds(TextUtil.Settings.MapViewport);
			// Both rows are rewritten so the star moves from the old entry to the new one, while
			// any default brackets stay.
			this.lbConfigs.Items[num] = this.FormatEntry(this.GetSelectedConfig().Name, this.GetSelectedConfig().IsDefault, true);
			this.lbConfigs.Items[num2] = this.FormatEntry(previousConfig.Name, previousConfig.IsDefault, false);
			this.configWindow.ReloadFromProfile();
			// The selected entry is now the loaded one, which the delete rule forbids.
			this.btnDelete.Enabled = false;
		}
	}

	/// <summary>
	/// For example, "Main" that is both default and current gives "*[Main]", and a plain entry
	/// gives "Main".
	/// </summary>
	private string FormatEntry(string name, bool isDefault, bool isCurrent)
	{
		if (isDefault)
		{
			name = "[" + name + "]";
		}
		if (!isCurrent)
		{
			return name;
		}
		return "*" + name;
	}

	private void btnSave_Click(object sender, EventArgs e)
	{
		this.lbConfigs.Select();
	}

	private void lbConfigs_SelectedIndexChanged(object sender, EventArgs e)
	{
		// This must run first, because HasSelection reads the Save button it sets, and it also
		// sets Default, which is refined below.
		this.SetSelectionButtonsEnabled(this.lbConfigs.SelectedIndices.Count > 0);
		// Delete needs a selection, more than one config, and a target that is neither the default
		// nor the loaded config.
		this.btnDelete.Enabled = (this.HasSelection() && this.configs.Count > 1 && !this.GetSelectedConfig().IsDefault && this.GetSelectedConfig() != TextUtil.Settings);
		this.btnDefault.Enabled = (this.HasSelection() && !this.GetSelectedConfig().IsDefault);
	}

	private void RefreshList()
	{
		this.lbConfigs.BeginUpdate();
		this.lbConfigs.Items.Clear();
		// This fills the list from TextUtil.Configs and not from configs, so the list box matches
		// configs only while both refer to the same list.
		foreach (PageConfig config in TextUtil.Configs)
		{
			this.lbConfigs.Items.Add(this.FormatEntry(config.Name, config.IsDefault, config == TextUtil.Settings));
		}
		this.lbConfigs.EndUpdate();
		// Mono raises no SelectedIndexChanged on Clear: the buttons follow the empty selection here.
		this.lbConfigs_SelectedIndexChanged(this.lbConfigs, EventArgs.Empty);
	}

	public List<PageConfig> GetConfigList()
	{
		return this.configs;
	}

	/// <summary>
	/// A null list is ignored and the previous one kept; otherwise the same list object is held, so
	/// later edits change the caller's list too.
	/// </summary>
	public void SetConfigList(List<PageConfig> configList)
	{
		if (configList == null)
		{
			return;
		}
		this.configs = configList;
		this.RefreshList();
	}

	public ConfigWindow GetConfigWindow()
	{
		return this.configWindow;
	}

	public void SetConfigWindow(ConfigWindow window)
	{
		this.configWindow = window;
	}

	private bool HasSelection()
	{
		return this.btnSave.Enabled;
	}

	private void SetSelectionButtonsEnabled(bool enabled)
	{
		this.btnSave.Enabled = (this.btnRename.Enabled = (this.btnDefault.Enabled = enabled));
	}

	/// <summary>
	/// Uses the first selected index; callers rely on a selection existing.
	/// </summary>
	private PageConfig GetSelectedConfig()
	{
		return this.configs[this.lbConfigs.SelectedIndices[0]];
	}

	private void btnDefault_Click(object sender, EventArgs e)
	{
		// The old default loses its brackets and flag, then the selected config gains both;
		// Default and Delete are then disabled because the selection is now the default.
		int num = this.configs.FindIndex((PageConfig config) => config.IsDefault);
		this.lbConfigs.Items[num] = this.FormatEntry(this.configs[num].Name, false, TextUtil.Settings == this.configs[num]);
		this.configs[num].IsDefault = false;
		this.GetSelectedConfig().IsDefault = true;
		this.lbConfigs.Items[this.configs.IndexOf(this.GetSelectedConfig())] = this.FormatEntry(this.GetSelectedConfig().Name, true, TextUtil.Settings == this.GetSelectedConfig());
		this.btnDefault.Enabled = (this.btnDelete.Enabled = false);
	}

	private void btnDelete_Click(object sender, EventArgs e)
	{
		DialogResult dialogResult = MessageBox.Show("Are you sure you want to DELETE the selected configuration?", "Delete config", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		if (dialogResult == DialogResult.Yes)
		{
			// The config is removed before the row, while SelectedIndices still points at the same
			// index in both.
			this.configs.RemoveAt(this.lbConfigs.SelectedIndices[0]);
			this.lbConfigs.Items.RemoveAt(this.lbConfigs.SelectedIndices[0]);
			this.btnDelete.Enabled = false;
			this.btnCreate.Enabled = (this.btnLoad.Enabled = (this.configs.Count < 30));
		}
	}

	public bool IsValidName(string name)
	{
		// The duplicate check uses string.Equals, so it is case-sensitive: if "Main" exists,
		// "main" passes but "Main" fails, even when renaming that same entry.
		return NameRegex.Match(name).Success && !this.configs.Exists((PageConfig config) => config.Name.Equals(name));
	}

	private void btnRename_Click(object sender, EventArgs e)
	{
		InputForm renameForm = new InputForm("Rename Config", "Type the new name of this config:", this);
		renameForm.SetInitialText(this.GetSelectedConfig().Name);
		if (renameForm.ShowDialog() == DialogResult.OK)
		{
			this.GetSelectedConfig().Name = renameForm.GetInput();
			// Sorting can move the renamed config, so the list is rebuilt and the row is
			// reselected by its new name.
			this.configs.Sort();
			this.RefreshList();
			int selectedIndex = this.configs.FindIndex((PageConfig config) => config.Name.Equals(renameForm.GetInput()));
			this.lbConfigs.SelectedIndex = selectedIndex;
		}
	}

	private void btnCreate_Click(object sender, EventArgs e)
	{
		InputForm inputForm = new InputForm("New Configuration", "Type the name of the new config:", this);
		if (inputForm.ShowDialog() == DialogResult.OK)
		{
			PageConfig pageConfig = new PageConfig();
			pageConfig.Name = inputForm.GetInput();
			this.configs.Add(pageConfig);
			this.configs.Sort();
			this.RefreshList();
			this.lbConfigs.SelectedIndex = this.configs.IndexOf(pageConfig);
			// The limit is checked after adding, so the 30th config disables both Create and Load.
			this.btnLoad.Enabled = (this.btnCreate.Enabled = (this.configs.Count < 30));
		}
	}

	/// <summary>
	/// A null or rejected name gets one prompt. The typed input is used as it is, and a false
	/// return tells the caller to skip this config.
	/// </summary>
	private bool EnsureValidName(ref string name, string fileName)
	{
		if (name == null || !this.IsValidName(name))
		{
			InputForm inputForm = new InputForm(fileName + " - Duplicate or null config name", "Input a different config name. Cancel will skip loading this configuration.", this);
			// Passes 30 into the input form, by way of SetMaxLength.
			inputForm.SetMaxLength(30);
			if (inputForm.ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			name = inputForm.GetInput();
		}
		return true;
	}

	private void btnLoad_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Title = "Load Config/Config List file";
		openFileDialog.Filter = "WS4000 Config Files (*.dat, *.cfglist)|*.dat;*.cfglist";
		openFileDialog.Multiselect = true;
		if (openFileDialog.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		// Set when the 30-config cap stops loading, which also ends the loop over the chosen
		// files.
		bool limitReached = false;
		for (int i = 0; i < openFileDialog.FileNames.Length; i++)
		{
			string text = openFileDialog.FileNames[i];
			string safeFileName = openFileDialog.SafeFileNames[i];
			try
			{
				// The text after the last dot picks the kind; other names are skipped.
				string extension = System.IO.Path.GetExtension(safeFileName).TrimStart('.').ToLower();
				if (extension == "cfglist")
				{
					foreach (PageConfig config in TextUtil.ReadConfigList(text))
					{
						if (this.EnsureValidName(ref config.Name, safeFileName))
						{
							// Loaded configs are never made default, so the existing default keeps
							// its place.
							config.IsDefault = false;
							if (this.configs.Count >= 30)
							{
								string message = "The maximum number of allowable configs has been reached. ";
								// This counts the current file as not processed: with 5 files
								// chosen and the cap hit at i = 2, the message reports 3.
								int value = openFileDialog.FileNames.Length - i;
								MessageBox.Show(message + value.ToString(TextUtil.Culture) + " config file(s) were not processed.", "Config limit reached", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								limitReached = true;
								break;
							}
							this.configs.Add(config);
						}
					}
				}
				else if (extension == "dat")
				{
					PageConfig pageConfig;
					try
					{
						// A .dat file is first read as serialized ConfigData; on any exception it
						// is read again as text and parsed.
						pageConfig = PageConfig.FromConfig(TextUtil.DeserializeFile<WS4000.ConfigData>(text));
					}
					catch (Exception)
					{
						pageConfig = PageConfig.Parse(TextUtil.smethod_61(TextUtil.ReadTextFile(text)));
					}
					if (this.EnsureValidName(ref pageConfig.Name, safeFileName))
					{
						pageConfig.IsDefault = false;
						if (this.configs.Count >= 30)
						{
							string message = "The maximum number of allowable configs has been reached. ";
							int value = openFileDialog.FileNames.Length - i;
							MessageBox.Show(message + value.ToString(TextUtil.Culture) + " config file(s) were not processed.", "Config limit reached", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							limitReached = true;
						}
						else
						{
							this.configs.Add(pageConfig);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A failing file only shows its error; the loop goes on with the next file.
				MessageBox.Show(ex.Message, "Failure loading " + safeFileName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			if (limitReached)
			{
				break;
			}
		}
		// Configs added before a failure or the cap are kept, and sorting them here lets them show
		// in order.
		this.configs.Sort();
		this.RefreshList();
		this.btnLoad.Enabled = (this.btnCreate.Enabled = (this.configs.Count < 30));
	}

	private void btnSave_Click_1(object sender, EventArgs e)
	{
		SaveFileDialog saveFileDialog = new SaveFileDialog();
		saveFileDialog.Title = "Save Config file";
		saveFileDialog.Filter = "WS4000 Config File (*.dat)|*.dat";
		if (saveFileDialog.ShowDialog() == DialogResult.OK)
		{
			// Only the selected config is written, with its Serialize output passed through
			// TextUtil.smethod_60 first.
			TextUtil.WriteTextFile(TextUtil.smethod_60(this.GetSelectedConfig().Serialize()), saveFileDialog.FileName);
		}
	}
}
