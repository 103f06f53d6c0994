/*
 * Holds the editors for one config and for the shared profile, and wires each editor's change and
 * save events back to this window so that edits set the unvalidated-changes flag. The constructor
 * first loads the profile options into the Options tab, then calls ReloadFromProfile to fill the
 * city and map editors from TextUtil.Settings. To choose a map area, OpenMapPicker stores a
 * RegionPickerGame and closes the form, and FormClosing skips the file writes while that picker is
 * pending. The copy constructor then reads the picker's box back into the new window. Validation
 * and the outlook download run off the window thread, and SetTitle and SetIndex move their reports
 * onto the window thread before touching any control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The main window of the configuration utility. It edits the loaded config (TextUtil.Settings)
/// and the profile (TextUtil.Config), validates the config, and writes main.cfglist and
/// profile.dat when it closes. To open the map picker it closes itself; Startup then runs the
/// picker and builds a new window from this one, which applies the picker's result.
/// </summary>
sealed class ConfigWindow : Form, ICityEditor, IListSource, IIndexNotifier
{
	private IContainer components = null;
	private TabControl tabControl1;
	private TabPage tpConfigs;
	private TabPage tpCities;
	private TabPage tpRegional;
	private TabPage tpTravel;
	private TabPage tpMaps;
	private TabPage tpFlavors;
	private TabPage tpSeasons;
	private TabPage tpOptions;
	private ConfigManagerControl configManagerControl1;
	private GroupBox gbCurrent;
	private CCCitiesManager ccCitiesManager1;
	private GroupBox gbHome;
	private RegionalCityControl homeCityControl1;
	private Label lblOffice;
	private TextBox tbOffice;
	private Label lblCounty;
	private TextBox tbCounty;
	private GroupBox gbObservations;
	private LOTCFCityListbox loCityListbox1;
	private LOCityControl loCityControl1;
	private RegionalCitiesManager regionalCitiesManager1;
	private Button btnPlaceCities;
	private TCFCityManager tcfCityManager1;
	private GroupBox gbRadar;
	private Label lblRadarArea;
	private Button btnRadarArea;
	private Button btnApplyRadar;
	private GroupBox gbRegionalMap;
	private PictureBox pbRegionalMap;
	private Button btnRegionalMap;
	private GroupBox gbOutlook;
	private Label label1;
	private NumericUpDown nudOutlookX;
	private NumericUpDown nudOutlookY;
	private NumericUpDown nudOutlookWidth;
	private NumericUpDown nudOutlookHeight;
	private Button btnOutlook;
	private Label lblOutlook;
	private FlavorControl flavorControl1;
	private SeasonControl seasonControl1;
	private PlaylistControl playlistControl1;
	private GroupBox gbCrawl;
	/// <summary>
	/// One box per crawl slot; the array holds ten, and slot i edits Selections[i] of the profile.
	/// </summary>
	private TextBox[] tbCrawlMessages;
	private Label label2;
	private NumericUpDown nudRotation;
	private Label label3;
	private TextBox tbLogo;
	private Button btnLogo;
	private Label label4;
	private NumericUpDown nudRadarLevel;
	private Label label5;
	private NumericUpDown nudWindowX;
	private NumericUpDown nudWindowY;
	private Label label6;
	private NumericUpDown nudWindowWidth;
	private NumericUpDown nudWindowHeight;
	private Label label7;
	private TextBox tbTitle;
	private Button btnValidate;
	private ProgressBar pbValidation;
	private ProgressBar pbTask;
	private Label lblStatus;
	/// <summary>
	/// The last validation started; FormClosing cancels it while the disabled Validate button shows
	/// it is still running.
	/// </summary>
	private ConfigurationValidator validator;
	private BackgroundWorker outlookWorker;
	/// <summary>
	/// The outlook being fetched; it is copied into the config only when the worker ends without
	/// error and with a non-empty period.
	/// </summary>
	private ThirtyDayOutlook pendingOutlook;
	/// <summary>
	/// Set only by OpenMapPicker just before closing; a non-null value makes the close a hand-off
	/// to the picker rather than an exit that writes files.
	/// </summary>
	private RegionPickerGame mapPicker;
	/// <summary>
	/// Tells the copy constructor whether the picked box is the radar area or the regional map
	/// area.
	/// </summary>
	private bool isRadarPicker;
	/// <summary>
	/// Set by the edit paths and cleared only by ReloadFromProfile or a passing validation.
	/// </summary>
	private bool unvalidatedChanges;
	/// <summary>
	/// The last non-empty step title reported during validation; it is reset when validation starts
	/// and prefixes a failure message.
	/// </summary>
	private string lastTitle;

	public ConfigWindow()
	{
		this.InitializeComponent();
		// Progress from WorkerTask arrives in SetIndex on this window.
		WorkerTask.ProgressNotifier = this;
		this.configManagerControl1.SetConfigWindow(this);
		this.configManagerControl1.SetConfigList(TextUtil.Configs);
		// The editors report changes and selections through this window's interfaces, and that is
		// how their edits reach unvalidatedChanges.
		this.ccCitiesManager1.SetChangeListener(this);
		this.homeCityControl1.SetChangeListener(this);
		this.regionalCitiesManager1.SetSelectedInterface(this);
		this.tcfCityManager1.SetSelectedInterface(this);
		// The observation cities have no manager class, so the list and the editor are joined
		// here the way CityManager joins its pair.
		this.loCityListbox1.SetMaxCities(7);
		this.loCityListbox1.SetChangeListener(this);
		this.loCityControl1.SetChangeListener(this);
		// Selecting a list entry loads it into the editor, and saving in the editor writes it back
		// through loCityControl1_Saved.
		this.loCityListbox1.AddCitySelected(new CityListbox.ItemSelectedHandler(this.loCityControl1.SetCity));
		this.loCityListbox1.AddCityDeleted(new CityListbox.ItemDeletedHandler(this.loCityListbox1_CityDeleted));
		this.loCityControl1.AddSaved(new CityControl.ControlChangedHandler(this.loCityControl1_Saved));
		this.homeCityControl1.AddSaved(new CityControl.ControlChangedHandler(this.homeCityControl1_Saved));
		// The playlist must be set before the flavors, and both editors get the profile's own
		// lists, so their edits change the profile.
		this.flavorControl1.SetPlaylist(this.playlistControl1);
		this.flavorControl1.SetFlavors(TextUtil.Config.Sources);
		this.seasonControl1.SetPlaylistControl(this.playlistControl1);
		this.seasonControl1.SetSeasons(TextUtil.Config.Seasons);
		// The options load first, so the crawl slots are padded before anything can save them.
		// ReloadFromProfile runs last and leaves unvalidatedChanges false.
		this.LoadProfileOptions();
		this.ReloadFromProfile();
	}

	/// <summary>
	/// Rebuilds the window after the map picker closed, applying what was chosen in it. Moved
	/// cities were changed in place, so only a chosen area has to be copied.
	/// </summary>
	public ConfigWindow(ConfigWindow previous) : this()
	{
		// Keeps the same tab open and marks the window changed, since the picker ran against this
		// config.
		this.tabControl1.SelectedIndex = previous.tabControl1.SelectedIndex;
		this.unvalidatedChanges = true;
		// A picker built with cities is the city placer, and its moves are already in the config;
		// only the area pickers return a box to copy.
		if (!previous.mapPicker.HasCities())
		{
			// The picker gives the box back in full-map pixels, and the casts truncate, so 123.8
			// becomes 123.
			Microsoft.Xna.Framework.Vector2 position = previous.mapPicker.GetScaledBoxPosition();
			Point origin = new Point((int)position.X, (int)position.Y);
			if (previous.isRadarPicker)
			{
				// Only the bounds change here; "Apply Radar Changes" copies them into the config.
				RadarLayer.SetBounds(new Rectangle(origin, new Size(640, 372)));
			}
			else
			{
				TextUtil.Settings.RegionalMapOrigin = origin;
				// The regional image is cut from the embedded full map at the new origin, in the
				// same 640 by 309 size as the box the picker offered.
				TextUtil.Settings.RegionalMap = TextUtil.GenerateBitmapFromResource("Regional.Regional Map Super copy.png", origin.X, origin.Y, 640, 309);
			}
			// Refreshes the Maps tab, because the chained constructor showed the maps before this
			// area was applied.
			this.ShowMaps();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the eight tabs and the Validate strip below them. The ten crawl boxes sit 26 pixels
	/// apart from y = 20, so the last one is at 254 inside the 290-high group. The radar level box
	/// steps 0, 5, 10, 15.
	/// </summary>
	private void InitializeComponent()
	{
		this.tabControl1 = new TabControl();
		this.tpConfigs = new TabPage();
		this.tpCities = new TabPage();
		this.tpRegional = new TabPage();
		this.tpTravel = new TabPage();
		this.tpMaps = new TabPage();
		this.tpFlavors = new TabPage();
		this.tpSeasons = new TabPage();
		this.tpOptions = new TabPage();
		this.configManagerControl1 = new ConfigManagerControl();
		this.gbCurrent = new GroupBox();
		this.ccCitiesManager1 = new CCCitiesManager();
		this.gbHome = new GroupBox();
		this.homeCityControl1 = new RegionalCityControl();
		this.lblOffice = new Label();
		this.tbOffice = new TextBox();
		this.lblCounty = new Label();
		this.tbCounty = new TextBox();
		this.gbObservations = new GroupBox();
		this.loCityListbox1 = new LOTCFCityListbox();
		this.loCityControl1 = new LOCityControl();
		this.regionalCitiesManager1 = new RegionalCitiesManager();
		this.btnPlaceCities = new Button();
		this.tcfCityManager1 = new TCFCityManager();
		this.gbRadar = new GroupBox();
		this.lblRadarArea = new Label();
		this.btnRadarArea = new Button();
		this.btnApplyRadar = new Button();
		this.gbRegionalMap = new GroupBox();
		this.pbRegionalMap = new PictureBox();
		this.btnRegionalMap = new Button();
		this.gbOutlook = new GroupBox();
		this.label1 = new Label();
		this.nudOutlookX = new NumericUpDown();
		this.nudOutlookY = new NumericUpDown();
		this.nudOutlookWidth = new NumericUpDown();
		this.nudOutlookHeight = new NumericUpDown();
		this.btnOutlook = new Button();
		this.lblOutlook = new Label();
		this.flavorControl1 = new FlavorControl();
		this.seasonControl1 = new SeasonControl();
		this.playlistControl1 = new PlaylistControl();
		this.gbCrawl = new GroupBox();
		this.tbCrawlMessages = new TextBox[10];
		this.label2 = new Label();
		this.nudRotation = new NumericUpDown();
		this.label3 = new Label();
		this.tbLogo = new TextBox();
		this.btnLogo = new Button();
		this.label4 = new Label();
		this.nudRadarLevel = new NumericUpDown();
		this.label5 = new Label();
		this.nudWindowX = new NumericUpDown();
		this.nudWindowY = new NumericUpDown();
		this.label6 = new Label();
		this.nudWindowWidth = new NumericUpDown();
		this.nudWindowHeight = new NumericUpDown();
		this.label7 = new Label();
		this.tbTitle = new TextBox();
		this.btnValidate = new Button();
		this.pbValidation = new ProgressBar();
		this.pbTask = new ProgressBar();
		this.lblStatus = new Label();
		this.tabControl1.SuspendLayout();
		base.SuspendLayout();
		this.tabControl1.Controls.Add(this.tpConfigs);
		this.tabControl1.Controls.Add(this.tpCities);
		this.tabControl1.Controls.Add(this.tpRegional);
		this.tabControl1.Controls.Add(this.tpTravel);
		this.tabControl1.Controls.Add(this.tpMaps);
		this.tabControl1.Controls.Add(this.tpFlavors);
		this.tabControl1.Controls.Add(this.tpSeasons);
		this.tabControl1.Controls.Add(this.tpOptions);
		this.tabControl1.Location = new Point(3, 3);
		this.tabControl1.Name = "tabControl1";
		this.tabControl1.SelectedIndex = 0;
		this.tabControl1.Size = new Size(994, 698);
		this.tabControl1.TabIndex = 0;
		this.tpConfigs.Controls.Add(this.configManagerControl1);
		this.tpConfigs.Name = "tpConfigs";
		this.tpConfigs.Text = "Configurations";
		this.tpConfigs.UseVisualStyleBackColor = true;
		this.configManagerControl1.Location = new Point(6, 6);
		this.configManagerControl1.Name = "configManagerControl1";
		this.configManagerControl1.TabIndex = 0;
		this.tpCities.Controls.Add(this.gbCurrent);
		this.tpCities.Controls.Add(this.gbHome);
		this.tpCities.Controls.Add(this.gbObservations);
		this.tpCities.Name = "tpCities";
		this.tpCities.Text = "Cities";
		this.tpCities.UseVisualStyleBackColor = true;
		this.gbCurrent.Controls.Add(this.ccCitiesManager1);
		this.gbCurrent.Location = new Point(6, 6);
		this.gbCurrent.Name = "gbCurrent";
		this.gbCurrent.Size = new Size(280, 185);
		this.gbCurrent.TabIndex = 0;
		this.gbCurrent.TabStop = false;
		this.gbCurrent.Text = "Current Conditions";
		this.ccCitiesManager1.Location = new Point(8, 18);
		this.ccCitiesManager1.Name = "ccCitiesManager1";
		this.ccCitiesManager1.TabIndex = 0;
		this.gbHome.Controls.Add(this.homeCityControl1);
		this.gbHome.Controls.Add(this.lblOffice);
		this.gbHome.Controls.Add(this.tbOffice);
		this.gbHome.Controls.Add(this.lblCounty);
		this.gbHome.Controls.Add(this.tbCounty);
		this.gbHome.Location = new Point(300, 6);
		this.gbHome.Name = "gbHome";
		this.gbHome.Size = new Size(280, 285);
		this.gbHome.TabIndex = 1;
		this.gbHome.TabStop = false;
		this.gbHome.Text = "Almanac/36 hour forecast segments";
		this.homeCityControl1.SetCity(null);
		this.homeCityControl1.Location = new Point(8, 18);
		this.homeCityControl1.Name = "homeCityControl1";
		this.homeCityControl1.TabIndex = 0;
		this.lblOffice.AutoSize = true;
		this.lblOffice.Location = new Point(8, 227);
		this.lblOffice.Name = "lblOffice";
		this.lblOffice.Size = new Size(93, 13);
		this.lblOffice.TabIndex = 1;
		this.lblOffice.Text = "NWS office code:";
		this.tbOffice.CharacterCasing = CharacterCasing.Upper;
		this.tbOffice.Location = new Point(130, 224);
		this.tbOffice.MaxLength = 4;
		this.tbOffice.Name = "tbOffice";
		this.tbOffice.Size = new Size(100, 20);
		this.tbOffice.TabIndex = 2;
		this.tbOffice.TextChanged += new EventHandler(this.tbOffice_TextChanged);
		this.lblCounty.AutoSize = true;
		this.lblCounty.Location = new Point(8, 253);
		this.lblCounty.Name = "lblCounty";
		this.lblCounty.Size = new Size(97, 13);
		this.lblCounty.TabIndex = 3;
		this.lblCounty.Text = "Warn county number:";
		this.tbCounty.CharacterCasing = CharacterCasing.Upper;
		this.tbCounty.Location = new Point(130, 250);
		this.tbCounty.MaxLength = 3;
		this.tbCounty.Name = "tbCounty";
		this.tbCounty.Size = new Size(100, 20);
		this.tbCounty.TabIndex = 4;
		this.tbCounty.TextChanged += new EventHandler(this.tbCounty_TextChanged);
		this.gbObservations.Controls.Add(this.loCityListbox1);
		this.gbObservations.Controls.Add(this.loCityControl1);
		this.gbObservations.Location = new Point(594, 6);
		this.gbObservations.Name = "gbObservations";
		this.gbObservations.Size = new Size(380, 370);
		this.gbObservations.TabIndex = 2;
		this.gbObservations.TabStop = false;
		this.gbObservations.Text = "Latest Observations (7 cities)";
		this.loCityListbox1.Location = new Point(8, 18);
		this.loCityListbox1.Name = "loCityListbox1";
		this.loCityListbox1.TabIndex = 0;
		this.loCityControl1.SetCity(null);
		this.loCityControl1.Location = new Point(8, 190);
		this.loCityControl1.Name = "loCityControl1";
		this.loCityControl1.TabIndex = 1;
		this.tpRegional.Controls.Add(this.regionalCitiesManager1);
		this.tpRegional.Controls.Add(this.btnPlaceCities);
		this.tpRegional.Name = "tpRegional";
		this.tpRegional.Text = "Regional Cities";
		this.tpRegional.UseVisualStyleBackColor = true;
		this.regionalCitiesManager1.Location = new Point(6, 6);
		this.regionalCitiesManager1.Name = "regionalCitiesManager1";
		this.regionalCitiesManager1.Size = new Size(520, 295);
		this.regionalCitiesManager1.TabIndex = 0;
		this.btnPlaceCities.Location = new Point(6, 310);
		this.btnPlaceCities.Name = "btnPlaceCities";
		this.btnPlaceCities.Size = new Size(220, 23);
		this.btnPlaceCities.TabIndex = 1;
		this.btnPlaceCities.Text = "Place cities on the Regional map...";
		this.btnPlaceCities.UseVisualStyleBackColor = true;
		this.btnPlaceCities.Click += new EventHandler(this.btnPlaceCities_Click);
		this.tpTravel.Controls.Add(this.tcfCityManager1);
		this.tpTravel.Name = "tpTravel";
		this.tpTravel.Text = "Travel Cities";
		this.tpTravel.UseVisualStyleBackColor = true;
		this.tcfCityManager1.Location = new Point(6, 6);
		this.tcfCityManager1.Name = "tcfCityManager1";
		this.tcfCityManager1.TabIndex = 0;
		this.tpMaps.Controls.Add(this.gbRadar);
		this.tpMaps.Controls.Add(this.gbRegionalMap);
		this.tpMaps.Controls.Add(this.gbOutlook);
		this.tpMaps.Name = "tpMaps";
		this.tpMaps.Text = "Maps";
		this.tpMaps.UseVisualStyleBackColor = true;
		this.gbRadar.Controls.Add(this.lblRadarArea);
		this.gbRadar.Controls.Add(this.btnRadarArea);
		this.gbRadar.Controls.Add(this.btnApplyRadar);
		this.gbRadar.Location = new Point(6, 6);
		this.gbRadar.Name = "gbRadar";
		this.gbRadar.Size = new Size(340, 110);
		this.gbRadar.TabIndex = 0;
		this.gbRadar.TabStop = false;
		this.gbRadar.Text = "Radar";
		this.lblRadarArea.AutoSize = true;
		this.lblRadarArea.Location = new Point(8, 20);
		this.lblRadarArea.Name = "lblRadarArea";
		this.lblRadarArea.Size = new Size(100, 13);
		this.lblRadarArea.TabIndex = 0;
		this.btnRadarArea.Location = new Point(8, 44);
		this.btnRadarArea.Name = "btnRadarArea";
		this.btnRadarArea.Size = new Size(160, 23);
		this.btnRadarArea.TabIndex = 1;
		this.btnRadarArea.Text = "Choose Radar Area...";
		this.btnRadarArea.UseVisualStyleBackColor = true;
		this.btnRadarArea.Click += new EventHandler(this.btnRadarArea_Click);
		this.btnApplyRadar.Location = new Point(8, 73);
		this.btnApplyRadar.Name = "btnApplyRadar";
		this.btnApplyRadar.Size = new Size(160, 23);
		this.btnApplyRadar.TabIndex = 2;
		this.btnApplyRadar.Text = "Apply Radar Changes";
		this.btnApplyRadar.UseVisualStyleBackColor = true;
		this.btnApplyRadar.Click += new EventHandler(this.btnApplyRadar_Click);
		this.gbRegionalMap.Controls.Add(this.pbRegionalMap);
		this.gbRegionalMap.Controls.Add(this.btnRegionalMap);
		this.gbRegionalMap.Location = new Point(6, 122);
		this.gbRegionalMap.Name = "gbRegionalMap";
		this.gbRegionalMap.Size = new Size(340, 220);
		this.gbRegionalMap.TabIndex = 1;
		this.gbRegionalMap.TabStop = false;
		this.gbRegionalMap.Text = "Regional Map";
		this.pbRegionalMap.BorderStyle = BorderStyle.FixedSingle;
		this.pbRegionalMap.Location = new Point(8, 20);
		this.pbRegionalMap.Name = "pbRegionalMap";
		this.pbRegionalMap.Size = new Size(320, 155);
		this.pbRegionalMap.SizeMode = PictureBoxSizeMode.Zoom;
		this.pbRegionalMap.TabIndex = 0;
		this.pbRegionalMap.TabStop = false;
		this.btnRegionalMap.Location = new Point(8, 184);
		this.btnRegionalMap.Name = "btnRegionalMap";
		this.btnRegionalMap.Size = new Size(190, 23);
		this.btnRegionalMap.TabIndex = 1;
		this.btnRegionalMap.Text = "Choose Regional Map Area...";
		this.btnRegionalMap.UseVisualStyleBackColor = true;
		this.btnRegionalMap.Click += new EventHandler(this.btnRegionalMap_Click);
		this.gbOutlook.Controls.Add(this.label1);
		this.gbOutlook.Controls.Add(this.nudOutlookX);
		this.gbOutlook.Controls.Add(this.nudOutlookY);
		this.gbOutlook.Controls.Add(this.nudOutlookWidth);
		this.gbOutlook.Controls.Add(this.nudOutlookHeight);
		this.gbOutlook.Controls.Add(this.btnOutlook);
		this.gbOutlook.Controls.Add(this.lblOutlook);
		this.gbOutlook.Location = new Point(360, 6);
		this.gbOutlook.Name = "gbOutlook";
		this.gbOutlook.Size = new Size(340, 150);
		this.gbOutlook.TabIndex = 2;
		this.gbOutlook.TabStop = false;
		this.gbOutlook.Text = "30 Day Outlook";
		this.label1.AutoSize = true;
		this.label1.Location = new Point(8, 20);
		this.label1.Name = "label1";
		this.label1.Size = new Size(260, 13);
		this.label1.TabIndex = 0;
		this.label1.Text = "Area on the outlook maps (X, Y, width, height, pixels):";
		this.nudOutlookX.Location = new Point(8, 40);
		this.nudOutlookX.Maximum = new decimal(2000);
		this.nudOutlookX.Name = "nudOutlookX";
		this.nudOutlookX.Size = new Size(70, 20);
		this.nudOutlookX.TabIndex = 1;
		this.nudOutlookY.Location = new Point(84, 40);
		this.nudOutlookY.Maximum = new decimal(2000);
		this.nudOutlookY.Name = "nudOutlookY";
		this.nudOutlookY.Size = new Size(70, 20);
		this.nudOutlookY.TabIndex = 2;
		this.nudOutlookWidth.Location = new Point(160, 40);
		this.nudOutlookWidth.Maximum = new decimal(2000);
		this.nudOutlookWidth.Minimum = new decimal(1);
		this.nudOutlookWidth.Name = "nudOutlookWidth";
		this.nudOutlookWidth.Size = new Size(70, 20);
		this.nudOutlookWidth.TabIndex = 3;
		this.nudOutlookWidth.Value = new decimal(100);
		this.nudOutlookHeight.Location = new Point(236, 40);
		this.nudOutlookHeight.Maximum = new decimal(2000);
		this.nudOutlookHeight.Minimum = new decimal(1);
		this.nudOutlookHeight.Name = "nudOutlookHeight";
		this.nudOutlookHeight.Size = new Size(70, 20);
		this.nudOutlookHeight.TabIndex = 4;
		this.nudOutlookHeight.Value = new decimal(100);
		this.btnOutlook.Location = new Point(8, 68);
		this.btnOutlook.Name = "btnOutlook";
		this.btnOutlook.Size = new Size(160, 23);
		this.btnOutlook.TabIndex = 5;
		this.btnOutlook.Text = "Get 30 Day Outlook";
		this.btnOutlook.UseVisualStyleBackColor = true;
		this.btnOutlook.Click += new EventHandler(this.btnOutlook_Click);
		this.lblOutlook.Location = new Point(8, 98);
		this.lblOutlook.Name = "lblOutlook";
		this.lblOutlook.Size = new Size(320, 45);
		this.lblOutlook.TabIndex = 6;
		this.tpFlavors.Controls.Add(this.flavorControl1);
		this.tpFlavors.Name = "tpFlavors";
		this.tpFlavors.Text = "Flavors";
		this.tpFlavors.UseVisualStyleBackColor = true;
		this.flavorControl1.Location = new Point(3, 3);
		this.flavorControl1.Name = "flavorControl1";
		this.flavorControl1.TabIndex = 0;
		this.tpSeasons.Controls.Add(this.seasonControl1);
		this.tpSeasons.Controls.Add(this.playlistControl1);
		this.tpSeasons.Name = "tpSeasons";
		this.tpSeasons.Text = "Seasons && Music";
		this.tpSeasons.UseVisualStyleBackColor = true;
		this.seasonControl1.Location = new Point(6, 6);
		this.seasonControl1.Name = "seasonControl1";
		this.seasonControl1.TabIndex = 0;
		this.playlistControl1.Location = new Point(6, 180);
		this.playlistControl1.Name = "playlistControl1";
		this.playlistControl1.TabIndex = 1;
		this.tpOptions.Controls.Add(this.gbCrawl);
		this.tpOptions.Controls.Add(this.label2);
		this.tpOptions.Controls.Add(this.nudRotation);
		this.tpOptions.Controls.Add(this.label3);
		this.tpOptions.Controls.Add(this.tbLogo);
		this.tpOptions.Controls.Add(this.btnLogo);
		this.tpOptions.Controls.Add(this.label4);
		this.tpOptions.Controls.Add(this.nudRadarLevel);
		this.tpOptions.Controls.Add(this.label5);
		this.tpOptions.Controls.Add(this.nudWindowX);
		this.tpOptions.Controls.Add(this.nudWindowY);
		this.tpOptions.Controls.Add(this.label6);
		this.tpOptions.Controls.Add(this.nudWindowWidth);
		this.tpOptions.Controls.Add(this.nudWindowHeight);
		this.tpOptions.Controls.Add(this.label7);
		this.tpOptions.Controls.Add(this.tbTitle);
		this.tpOptions.Name = "tpOptions";
		this.tpOptions.Text = "Options";
		this.tpOptions.UseVisualStyleBackColor = true;
		this.gbCrawl.Location = new Point(6, 6);
		this.gbCrawl.Name = "gbCrawl";
		this.gbCrawl.Size = new Size(600, 290);
		this.gbCrawl.TabIndex = 0;
		this.gbCrawl.TabStop = false;
		this.gbCrawl.Text = "Crawl messages";
		for (int i = 0; i < this.tbCrawlMessages.Length; i++)
		{
			this.tbCrawlMessages[i] = new TextBox();
			this.tbCrawlMessages[i].Location = new Point(8, 20 + 26 * i);
			this.tbCrawlMessages[i].Name = "tbCrawl" + (i + 1).ToString(TextUtil.Culture);
			this.tbCrawlMessages[i].Size = new Size(584, 20);
			this.tbCrawlMessages[i].TabIndex = i;
			this.gbCrawl.Controls.Add(this.tbCrawlMessages[i]);
		}
		this.label2.AutoSize = true;
		this.label2.Location = new Point(6, 308);
		this.label2.Name = "label2";
		this.label2.Size = new Size(150, 13);
		this.label2.TabIndex = 1;
		this.label2.Text = "Crawl message rotation (minutes):";
		this.nudRotation.Location = new Point(230, 306);
		this.nudRotation.Maximum = new decimal(1440);
		this.nudRotation.Minimum = new decimal(1);
		this.nudRotation.Name = "nudRotation";
		this.nudRotation.Size = new Size(70, 20);
		this.nudRotation.TabIndex = 2;
		this.nudRotation.Value = new decimal(15);
		this.label3.AutoSize = true;
		this.label3.Location = new Point(6, 336);
		this.label3.Name = "label3";
		this.label3.Size = new Size(80, 13);
		this.label3.TabIndex = 3;
		this.label3.Text = "Logo image:";
		this.tbLogo.Location = new Point(230, 333);
		this.tbLogo.Name = "tbLogo";
		this.tbLogo.Size = new Size(290, 20);
		this.tbLogo.TabIndex = 4;
		this.btnLogo.Location = new Point(526, 331);
		this.btnLogo.Name = "btnLogo";
		this.btnLogo.Size = new Size(80, 23);
		this.btnLogo.TabIndex = 5;
		this.btnLogo.Text = "Browse...";
		this.btnLogo.UseVisualStyleBackColor = true;
		this.btnLogo.Click += new EventHandler(this.btnLogo_Click);
		this.label4.AutoSize = true;
		this.label4.Location = new Point(6, 364);
		this.label4.Name = "label4";
		this.label4.Size = new Size(200, 13);
		this.label4.TabIndex = 6;
		this.label4.Text = "Lowest radar intensity shown (dBZ):";
		this.nudRadarLevel.Increment = new decimal(5);
		this.nudRadarLevel.Location = new Point(230, 362);
		this.nudRadarLevel.Maximum = new decimal(15);
		this.nudRadarLevel.Name = "nudRadarLevel";
		this.nudRadarLevel.Size = new Size(70, 20);
		this.nudRadarLevel.TabIndex = 7;
		this.label5.AutoSize = true;
		this.label5.Location = new Point(6, 392);
		this.label5.Name = "label5";
		this.label5.Size = new Size(180, 13);
		this.label5.TabIndex = 8;
		this.label5.Text = "Simulator window position (X, Y):";
		this.nudWindowX.Location = new Point(230, 390);
		this.nudWindowX.Maximum = new decimal(10000);
		this.nudWindowX.Name = "nudWindowX";
		this.nudWindowX.Size = new Size(70, 20);
		this.nudWindowX.TabIndex = 9;
		this.nudWindowY.Location = new Point(306, 390);
		this.nudWindowY.Maximum = new decimal(10000);
		this.nudWindowY.Name = "nudWindowY";
		this.nudWindowY.Size = new Size(70, 20);
		this.nudWindowY.TabIndex = 10;
		this.label6.AutoSize = true;
		this.label6.Location = new Point(6, 420);
		this.label6.Name = "label6";
		this.label6.Size = new Size(200, 13);
		this.label6.TabIndex = 11;
		this.label6.Text = "Simulator window size (width, height):";
		this.nudWindowWidth.Location = new Point(230, 418);
		this.nudWindowWidth.Maximum = new decimal(10000);
		this.nudWindowWidth.Minimum = new decimal(1);
		this.nudWindowWidth.Name = "nudWindowWidth";
		this.nudWindowWidth.Size = new Size(70, 20);
		this.nudWindowWidth.TabIndex = 12;
		this.nudWindowWidth.Value = new decimal(640);
		this.nudWindowHeight.Location = new Point(306, 418);
		this.nudWindowHeight.Maximum = new decimal(10000);
		this.nudWindowHeight.Minimum = new decimal(1);
		this.nudWindowHeight.Name = "nudWindowHeight";
		this.nudWindowHeight.Size = new Size(70, 20);
		this.nudWindowHeight.TabIndex = 13;
		this.nudWindowHeight.Value = new decimal(480);
		this.label7.AutoSize = true;
		this.label7.Location = new Point(6, 448);
		this.label7.Name = "label7";
		this.label7.Size = new Size(200, 13);
		this.label7.TabIndex = 14;
		this.label7.Text = "Extended forecast title (this config):";
		this.tbTitle.Location = new Point(230, 445);
		this.tbTitle.Name = "tbTitle";
		this.tbTitle.Size = new Size(290, 20);
		this.tbTitle.TabIndex = 15;
		this.tbTitle.TextChanged += new EventHandler(this.tbTitle_TextChanged);
		this.btnValidate.Location = new Point(6, 706);
		this.btnValidate.Name = "btnValidate";
		this.btnValidate.Size = new Size(160, 23);
		this.btnValidate.TabIndex = 1;
		this.btnValidate.Text = "Validate Configuration";
		this.btnValidate.UseVisualStyleBackColor = true;
		this.btnValidate.Click += new EventHandler(this.btnValidate_Click);
		this.pbValidation.Location = new Point(176, 708);
		this.pbValidation.Name = "pbValidation";
		this.pbValidation.Size = new Size(400, 18);
		this.pbValidation.TabIndex = 2;
		this.pbTask.Location = new Point(586, 708);
		this.pbTask.Name = "pbTask";
		this.pbTask.Size = new Size(200, 18);
		this.pbTask.TabIndex = 3;
		this.lblStatus.Location = new Point(6, 730);
		this.lblStatus.Name = "lblStatus";
		this.lblStatus.Size = new Size(988, 26);
		this.lblStatus.TabIndex = 4;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(1000, 756);
		base.Controls.Add(this.lblStatus);
		base.Controls.Add(this.pbTask);
		base.Controls.Add(this.pbValidation);
		base.Controls.Add(this.btnValidate);
		base.Controls.Add(this.tabControl1);
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.MaximizeBox = false;
		base.Name = "ConfigWindow";
		base.StartPosition = FormStartPosition.CenterScreen;
		base.Text = "WeatherStar 4000 v3 Configuration";
		base.FormClosing += new FormClosingEventHandler(this.ConfigWindow_FormClosing);
		this.tabControl1.ResumeLayout(false);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	public bool IsOpeningMapPicker()
	{
		// FormClosing uses this to tell a hand-off to the picker from a real exit.
		return this.mapPicker != null;
	}

	public RegionPickerGame GetMapPickerRequest()
	{
		return this.mapPicker;
	}

	public bool HasUnvalidatedChanges()
	{
		return this.unvalidatedChanges;
	}

	/// <summary>
	/// Shows the config now in TextUtil.Settings in every editor. Edits of the previous config
	/// that were not validated no longer count.
	/// </summary>
	public void ReloadFromProfile()
	{
		PageConfig config = TextUtil.Settings;
		this.ccCitiesManager1.SetCities(config.CurrentCity, config.CurrentBackupCity);
		this.homeCityControl1.SetCity(config.AlmanacCity);
		// The office and county boxes mirror the almanac city; their handlers compare against it,
		// so setting them here changes nothing and sets no flag.
		this.tbOffice.Text = config.AlmanacCity.GetDistrictCode();
		this.tbCounty.Text = config.AlmanacCity.GetCountyId();
		// The editor is emptied before the list gets the new cities, so it does not keep a city
		// from the previous config.
		this.loCityControl1.SetCity(null);
		this.loCityListbox1.SetCities(config.ObservationCities);
		this.regionalCitiesManager1.LoadItems(config.RegionalCities);
		this.tcfCityManager1.LoadItems(config.TravelCities);
		this.tbTitle.Text = config.Title;
		this.ShowMaps();
		// Cleared only after every box has been filled.
		this.unvalidatedChanges = false;
	}

	private void ShowMaps()
	{
		PageConfig config = TextUtil.Settings;
		// RadarLayer holds the chosen area until Apply copies it into MapViewport; the label
		// compares the two to say whether it was applied.
		Rectangle bounds = RadarLayer.GetBounds();
		this.btnApplyRadar.Enabled = RadarLayer.HasBounds();
		this.lblRadarArea.Text = RadarLayer.HasBounds() ? ("Area: " + bounds.X.ToString(TextUtil.Culture) + ", " + bounds.Y.ToString(TextUtil.Culture) + ((bounds == config.MapViewport) ? " (applied)" : " (not applied)")) : "No radar area chosen yet.";
		this.pbRegionalMap.Image = config.RegionalMap;
		// Placing cities needs a regional map image to draw them on.
		this.btnPlaceCities.Enabled = config.RegionalMap != null;
		this.lblOutlook.Text = (config.Outlook == null) ? "No outlook yet." : (config.Outlook.GetPeriodLabel() + "\nTemperatures: " + config.Outlook.GetTemperatureOutlook() + "\nPrecipitation: " + config.Outlook.GetPrecipitationOutlook());
	}

	/// <summary>
	/// The crawl messages are slots into the profile's message library (CrawlMessages); an empty
	/// slot is an entry of two nulls that is not in the library.
	/// </summary>
	private void LoadProfileOptions()
	{
		Slideshow profile = TextUtil.Config;
		// Pads Selections so each of the ten boxes has an entry; SaveProfileOptions indexes
		// Selections[i] directly, so this must run first. Element 1 of each entry is the message
		// text.
		while (profile.Selections.Count < this.tbCrawlMessages.Length)
		{
			profile.Selections.Add(new string[2]);
		}
		for (int i = 0; i < this.tbCrawlMessages.Length; i++)
		{
			this.tbCrawlMessages[i].Text = profile.Selections[i][1];
		}
		// Each profile value is clamped into its box's range, because a NumericUpDown throws for a
		// Value outside Minimum..Maximum; an interval of 0 shows as 1, and 5000 shows as 1440.
		this.nudRotation.Value = Math.Max(this.nudRotation.Minimum, Math.Min(this.nudRotation.Maximum, profile.IntervalSeconds));
		this.tbLogo.Text = profile.ImageCaption;
		this.nudRadarLevel.Value = Math.Max(this.nudRadarLevel.Minimum, Math.Min(this.nudRadarLevel.Maximum, profile.CurrentIndex));
		this.nudWindowX.Value = Math.Max(this.nudWindowX.Minimum, Math.Min(this.nudWindowX.Maximum, profile.WindowPosition.X));
		this.nudWindowY.Value = Math.Max(this.nudWindowY.Minimum, Math.Min(this.nudWindowY.Maximum, profile.WindowPosition.Y));
		this.nudWindowWidth.Value = Math.Max(this.nudWindowWidth.Minimum, Math.Min(this.nudWindowWidth.Maximum, profile.WindowSize.X));
		this.nudWindowHeight.Value = Math.Max(this.nudWindowHeight.Minimum, Math.Min(this.nudWindowHeight.Maximum, profile.WindowSize.Y));
	}

	private void SaveProfileOptions()
	{
		Slideshow profile = TextUtil.Config;
		for (int i = 0; i < this.tbCrawlMessages.Length; i++)
		{
			string text = this.tbCrawlMessages[i].Text;
			string[] message = profile.Selections[i];
			// A box whose text is unchanged, with null counted as empty, leaves its slot alone.
			if (text.Equals(message[1] ?? string.Empty))
			{
				continue;
			}
			if (text.Length == 0)
			{
				// Clearing a box empties only the slot; any library entry stays in CrawlMessages.
				profile.Selections[i] = new string[2];
			}
			else if (profile.CrawlMessages.Contains(message))
			{
				// A slot that points at a library entry is edited in place, so the library holds
				// the new text as well.
				message[1] = text;
			}
			else
			{
				// New text becomes a library entry named after its slot, so index 2 gets "Crawl
				// message 3". The slot and the library share that array.
				profile.Selections[i] = new string[] { "Crawl message " + (i + 1).ToString(TextUtil.Culture), text };
				profile.CrawlMessages.Add(profile.Selections[i]);
			}
		}
		profile.IntervalSeconds = (int)this.nudRotation.Value;
		// An empty logo path is stored as null.
		profile.ImageCaption = (this.tbLogo.Text.Length == 0) ? null : this.tbLogo.Text;
		profile.CurrentIndex = (int)this.nudRadarLevel.Value;
		profile.WindowPosition = new Point((int)this.nudWindowX.Value, (int)this.nudWindowY.Value);
		profile.WindowSize = new Point((int)this.nudWindowWidth.Value, (int)this.nudWindowHeight.Value);
	}

	/// <summary>
	/// Closing for the map picker keeps everything in memory for the next window; any other close
	/// writes the config list and the profile.
	/// </summary>
	private void ConfigWindow_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (this.validator != null && !this.btnValidate.Enabled)
		{
			// A disabled Validate button means a validation is still running, so it is cancelled
			// before the window goes away.
			this.validator.CancelValidation();
		}
		// Options are saved on every close, so the window built after the picker loads them back
		// from the profile.
		this.SaveProfileOptions();
		if (!this.IsOpeningMapPicker())
		{
			// The files are written only when the close is not a hand-off to the picker.
			TextUtil.SaveConfigList(TextUtil.Configs);
			TextUtil.SaveProfile(TextUtil.Config);
		}
	}

	private void OpenMapPicker(RegionPickerGame picker, string title)
	{
		picker.SetWindowTitle(title);
		// Storing the picker before Close makes FormClosing skip the file writes.
		this.mapPicker = picker;
		base.Close();
	}

	/// <summary>
	/// Builds a region picker over an embedded map, shrunk to fit the screen. The picker turns the
	/// box position back into map pixels with the same scale.
	/// </summary>
	private RegionPickerGame CreateAreaPicker(string resourceName, Point origin, Size box)
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		// Resource names are the assembly name, then ".Resources.", then the given file name.
		using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources." + resourceName))
		{
			using (Image image = Image.FromStream(stream))
			{
				Rectangle screen = Screen.PrimaryScreen.WorkingArea;
				// The scale fits the map into the working area less 40 by 80 pixels and never
				// enlarges it; a 3000-wide map on a 1920-wide area gives 1880 / 3000 = 0.6267.
				double scale = Math.Min(1.0, Math.Min((screen.Width - 40) / (double)image.Width, (screen.Height - 80) / (double)image.Height));
				using (Bitmap map = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
				{
					// The starting box is the stored origin and box size times the same scale,
					// truncated.
					Microsoft.Xna.Framework.Rectangle bounds = new Microsoft.Xna.Framework.Rectangle((int)(origin.X * scale), (int)(origin.Y * scale), (int)(box.Width * scale), (int)(box.Height * scale));
					// The picker gets its own PNG bytes in a new stream, because the image and
					// bitmap here are disposed when this returns.
					return new RegionPickerGame(new MemoryStream(TextUtil.ImageToBytes(map, ImageFormat.Png)), bounds, scale, scale);
				}
			}
		}
	}

	private void btnRadarArea_Click(object sender, EventArgs e)
	{
		// Set before the window closes so the copy constructor knows which area came back.
		this.isRadarPicker = true;
		this.OpenMapPicker(this.CreateAreaPicker("Radar.Borders.png", RadarLayer.GetOrigin(), new Size(640, 372)), "Choose the radar area");
	}

	private void btnRegionalMap_Click(object sender, EventArgs e)
	{
		this.isRadarPicker = false;
		this.OpenMapPicker(this.CreateAreaPicker("Regional.Regional Map Super copy.png", TextUtil.Settings.RegionalMapOrigin, new Size(640, 309)), "Choose the regional map area");
	}

	private void btnPlaceCities_Click(object sender, EventArgs e)
	{
		MemoryStream stream = new MemoryStream(TextUtil.ImageToBytes(TextUtil.Settings.RegionalMap, ImageFormat.Png));
		// This picker gets the config's regional cities and draws them on the current regional map
		// image.
		this.OpenMapPicker(new RegionPickerGame(stream, TextUtil.Settings.RegionalCities), "Place the regional cities");
	}

	/// <summary>
	/// Copies the chosen radar area into the config, makes its two radar layers for that area and
	/// crops the overlay images for it.
	/// </summary>
	private void btnApplyRadar_Click(object sender, EventArgs e)
	{
		Cursor.Current = Cursors.WaitCursor;
		TextUtil.Settings.PrimaryRadar = new RadarLayer(RadarLayer.GetOrigin(), true);
		TextUtil.Settings.SecondaryRadar = new RadarLayer(false);
		// The new layers replace the config's, and MapViewport takes the chosen bounds, so
		// ShowMaps then shows the area as applied.
		TextUtil.Settings.MapViewport = RadarLayer.GetBounds();
		RadarLayer.LoadLayerImages();
		Cursor.Current = Cursors.Default;
		this.unvalidatedChanges = true;
		this.ShowMaps();
	}

	private void btnOutlook_Click(object sender, EventArgs e)
	{
		// The area comes from the four boxes, whose minimums keep width and height at least 1.
		this.pendingOutlook = new ThirtyDayOutlook(new Rectangle((int)this.nudOutlookX.Value, (int)this.nudOutlookY.Value, (int)this.nudOutlookWidth.Value, (int)this.nudOutlookHeight.Value));
		this.outlookWorker = new BackgroundWorker();
		this.outlookWorker.WorkerReportsProgress = true;
		this.outlookWorker.DoWork += new DoWorkEventHandler(this.outlookWorker_DoWork);
		this.outlookWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.outlookWorker_RunWorkerCompleted);
		this.pendingOutlook.SetWorker(this.outlookWorker);
		// The button stays disabled until the worker completes, so only one fetch runs at a time.
		this.btnOutlook.Enabled = false;
		this.lblOutlook.Text = "Getting the outlook...";
		this.outlookWorker.RunWorkerAsync();
	}

	private void outlookWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// Runs on the worker thread; an exception thrown here reaches the completed handler as
		// e.Error.
		this.pendingOutlook.Run();
	}

	private void outlookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		this.btnOutlook.Enabled = true;
		this.pbTask.Value = 0;
		// A failed or empty result leaves the config's previous outlook in place.
		if (e.Error == null && !this.pendingOutlook.IsPeriodEmpty())
		{
			TextUtil.Settings.Outlook = this.pendingOutlook;
			this.unvalidatedChanges = true;
		}
		// ShowMaps writes the normal outlook text first, and a failure message then replaces it.
		this.ShowMaps();
		if (e.Error != null)
		{
			this.lblOutlook.Text = "Failed: " + e.Error.Message;
		}
		else if (this.pendingOutlook.IsPeriodEmpty())
		{
			this.lblOutlook.Text = "Failed: the outlook page held no outlook.";
		}
	}

	private void btnLogo_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Title = "Logo image";
		openFileDialog.Filter = "Images (*.png, *.jpg, *.gif, *.bmp)|*.png;*.jpg;*.gif;*.bmp";
		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			// Only the path is kept; the file is not read here.
			this.tbLogo.Text = openFileDialog.FileName;
		}
	}

	private void tbOffice_TextChanged(object sender, EventArgs e)
	{
		// The comparison skips the update and the flag when the box was set from the city itself.
		if (!this.tbOffice.Text.Equals(TextUtil.Settings.AlmanacCity.GetDistrictCode()))
		{
			TextUtil.Settings.AlmanacCity.SetDistrictCode(this.tbOffice.Text);
			this.unvalidatedChanges = true;
		}
	}

	private void tbCounty_TextChanged(object sender, EventArgs e)
	{
		if (!this.tbCounty.Text.Equals(TextUtil.Settings.AlmanacCity.GetCountyId()))
		{
			TextUtil.Settings.AlmanacCity.SetCountyId(this.tbCounty.Text);
			this.unvalidatedChanges = true;
		}
	}

	private void tbTitle_TextChanged(object sender, EventArgs e)
	{
		// The title is copied into the config without setting unvalidatedChanges.
		TextUtil.Settings.Title = this.tbTitle.Text;
	}

	private void loCityListbox1_CityDeleted(LocationInfo city)
	{
		// A deletion marks the config changed, and the editor is cleared only when it shows that
		// same object.
		this.Reload();
		if (object.ReferenceEquals(city, this.loCityControl1.GetCity()))
		{
			this.loCityControl1.SetCity(null);
		}
	}

	private void loCityControl1_Saved()
	{
		this.loCityListbox1.UpdateCity(this.loCityControl1.GetCity());
	}

	/// <summary>
	/// The config's nowcast is for the home city's state and zone.
	/// </summary>
	private void homeCityControl1_Saved()
	{
		// Rebuilt on each save of the home city, and it replaces the previous one.
		TextUtil.Settings.WidgetSettings = new ShortTermForecast(this.homeCityControl1.GetCity().GetRegion(), this.homeCityControl1.GetCity().GetZoneId());
	}

	private void btnValidate_Click(object sender, EventArgs e)
	{
		PageConfig config = TextUtil.Settings;
		// The validator gets the config's current city objects, and this window to receive its
		// progress and result.
		this.validator = new ConfigurationValidator(config.CurrentCity, config.CurrentBackupCity, config.AlmanacCity, config.RegionalCities, config.ObservationCities, config.TravelCities, this);
		this.btnValidate.Enabled = false;
		// Cleared so that a failure names only a step from this run.
		this.lastTitle = string.Empty;
		this.pbValidation.Value = 0;
		this.validator.StartValidation();
	}

	/// <summary>
	/// A city or area was saved, added or deleted in one of the editors.
	/// </summary>
	public void Reload()
	{
		this.unvalidatedChanges = true;
	}

	public void SetScreenIndex(int index)
	{
		// Clamped to the progress bar's default range of 0 to 100.
		this.pbValidation.Value = Math.Max(0, Math.Min(100, index));
	}

	/// <summary>
	/// Called from the validation thread while it runs, and from the window's thread when it ends.
	/// </summary>
	public void SetTitle(string title)
	{
		if (base.InvokeRequired)
		{
			// An empty title does not overwrite lastTitle, so the last named step is kept for a
			// failure message.
			if (title.Length > 0)
			{
				this.lastTitle = title;
			}
			// Posts the same call to the window thread, where the label is set.
			base.BeginInvoke(new Action<string>(this.SetTitle), title);
			return;
		}
		this.lblStatus.Text = title;
	}

	/// <summary>
	/// Receives the finished validation.
	/// </summary>
	public void LoadRecord(ConfigurationValidator result)
	{
		this.btnValidate.Enabled = true;
		this.pbValidation.Value = 0;
		this.pbTask.Value = 0;
		if (result.HasPassed())
		{
			// Only a passing validation clears the flag.
			this.unvalidatedChanges = false;
			this.lblStatus.Text = "Validation passed.";
		}
		else
		{
			// A failed fetch names no city, so the last step shown is named with it.
			this.lblStatus.Text = "Validation failed: " + ((this.lastTitle.Length > 0) ? (this.lastTitle + ": ") : string.Empty) + result.GetStatusMessage();
		}
	}

	/// <summary>
	/// Progress of the task that is running, reported by WorkerTask from any thread.
	/// </summary>
	public void SetIndex(int index)
	{
		// Reports that arrive before the handle exists or after disposal are dropped, because
		// BeginInvoke needs a live handle.
		if (base.IsDisposed || !base.IsHandleCreated)
		{
			return;
		}
		if (base.InvokeRequired)
		{
			base.BeginInvoke(new Action<int>(this.SetIndex), index);
			return;
		}
		this.pbTask.Value = Math.Max(0, Math.Min(100, index));
	}

	public bool TrySaveCity(LocationInfo city)
	{
		// Every city is fetched; none is skipped.
		return true;
	}
}
