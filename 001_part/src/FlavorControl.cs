/*
 * Edits a list of ForecastSet flavors in a WinForms user control: a combo box picks a flavor, its
 * segments show in segmentInfoListbox1, and buttons create, delete or restore flavors. Four
 * NumericUpDown and ListBox pairs edit four sorted time lists. The lists come in through the
 * public Set… methods and are changed in place. A selected segment gets a narration drop-down
 * built from its codes and the static code-to-text table. The combo box index is used directly as
 * an index into flavors, which holds because RefreshFlavorList sorts flavors before filling the
 * box. SetPlaylist must run before SetFlavors, because refreshing calls into the playlist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal sealed class FlavorControl : UserControl, ISegmentView, INameChecker
{
    // Fields
    private IContainer components;
    /// <summary>
    /// The caller's list itself, not a copy. Adds, removes, sorts and resets here change it in
    /// place, and GetFlavors hands back the same object.
    /// </summary>
    private List<ForecastSet> flavors;
    /// <summary>
    /// Maps each time ListBox to the list it displays. Every value starts as null and is filled
    /// only by the matching Set… method. Entering a time in a box before that happens has no list
    /// to add to.
    /// </summary>
    private Dictionary<ListBox, List<double>> timesByListBox;
    /// <summary>
    /// Maps each NumericUpDown to the ListBox that shows its times, so one KeyUp handler can serve
    /// all four inputs.
    /// </summary>
    private Dictionary<NumericUpDown, ListBox> listBoxByUpDown;
    private InputForm inputForm;
    private PlaylistControl playlist;
    /// <summary>
    /// The segment whose narration the drop-down edits, or null.
    /// cbNarrationList_SelectedIndexChanged writes through it, so it must be set before the
    /// drop-down's selection changes.
    /// </summary>
    private WeatherProduct selectedSegment;
    /// <summary>
    /// Checked by IsValidName. It requires an ASCII letter first, then any mix of letters, digits,
    /// spaces, hyphens, parentheses and periods.
    /// </summary>
    private static readonly Regex namePattern;
    private ComboBox cbFlavors;
    private GroupBox groupBox1;
    private GroupBox gbFlavor;
    private Label label1;
    private GroupBox groupBox4;
    private Label label9;
    private ListBox lbLDLTimes;
    private ListBox lbCrawlTimes;
    private Label label8;
    private NumericUpDown nudLDL;
    private NumericUpDown nudCrawl;
    private Label label7;
    /// <summary>
    /// Display text for each narration code a segment can report. AddNarrationItem looks codes up
    /// here, so the keys must match what WeatherProduct.GetCodes returns.
    /// </summary>
    private static Dictionary<string, string> narrationNames;
    private Button btnNew;
    private SegmentInfoListbox segmentInfoListbox1;
    private Button btnDelete;
    private GroupBox groupBox2;
    private Label label2;
    private NumericUpDown nudLR;
    private ListBox lbLRTimes;
    private TabControl tabControl1;
    private TabPage tabPage1;
    private TabPage tabPage2;
    private GroupBox gbAdvanced;
    private Label label3;
    private ListBox lbLDLSansACTimes;
    private NumericUpDown nudLDLSansAC;
    private Label label4;
    private Button btnReset;
    private TabPage tabPage3;
    private GroupBox groupBox3;
    private Label label5;
    private CheckBox cbWarnFlavor;
    private TabControl tcOptions;
    private TabPage tabPage4;
    private TabPage tabPage5;
    private GroupBox groupBox5;
    private Label label10;
    private Label lblNarrationSeg;
    private ComboBox cbNarrationList;
    private Label label6;

    // Methods
    public FlavorControl()
    {
        // The control fields exist only after InitializeComponent, so the wiring and map building
        // below must follow it.
        this.InitializeComponent();
        // One KeyUp handler and one KeyDown handler serve all four inputs. The sender tells the
        // handler which box, and so which time list, it is working on.
        this.nudLDL.KeyUp += new KeyEventHandler(this.nudLDLSansAC_KeyUp);
        this.nudCrawl.KeyUp += new KeyEventHandler(this.nudLDLSansAC_KeyUp);
        this.nudLR.KeyUp += new KeyEventHandler(this.nudLDLSansAC_KeyUp);
        this.nudLDLSansAC.KeyUp += new KeyEventHandler(this.nudLDLSansAC_KeyUp);
        this.nudLDL.KeyDown += new KeyEventHandler(this.nudLDLSansAC_KeyDown);
        this.nudCrawl.KeyDown += new KeyEventHandler(this.nudLDLSansAC_KeyDown);
        this.nudLR.KeyDown += new KeyEventHandler(this.nudLDLSansAC_KeyDown);
        this.nudLDLSansAC.KeyDown += new KeyEventHandler(this.nudLDLSansAC_KeyDown);
        // All four lists share one double-click handler that removes the clicked time. The sender
        // picks the backing list.
        this.lbLDLTimes.DoubleClick += new EventHandler(this.lbLDLSansACTimes_DoubleClick);
        this.lbCrawlTimes.DoubleClick += new EventHandler(this.lbLDLSansACTimes_DoubleClick);
        this.lbLRTimes.DoubleClick += new EventHandler(this.lbLDLSansACTimes_DoubleClick);
        this.lbLDLSansACTimes.DoubleClick += new EventHandler(this.lbLDLSansACTimes_DoubleClick);
        this.cbFlavors.SelectedIndexChanged += new EventHandler(this.cbFlavors_SelectedIndexChanged);
        // These pairs fix which ListBox each NumericUpDown feeds. The KeyUp handler looks up its
        // target box here.
        this.listBoxByUpDown = new Dictionary<NumericUpDown, ListBox>();
        this.listBoxByUpDown.Add(this.nudCrawl, this.lbCrawlTimes);
        this.listBoxByUpDown.Add(this.nudLDL, this.lbLDLTimes);
        this.listBoxByUpDown.Add(this.nudLR, this.lbLRTimes);
        this.listBoxByUpDown.Add(this.nudLDLSansAC, this.lbLDLSansACTimes);
        // The null values are placeholders that the Set… methods replace. Dictionary.Add would
        // throw on a duplicate key, so each box is listed once.
        this.timesByListBox = new Dictionary<ListBox, List<double>>();
        this.timesByListBox.Add(this.lbLDLTimes, null);
        this.timesByListBox.Add(this.lbCrawlTimes, null);
        this.timesByListBox.Add(this.lbLRTimes, null);
        this.timesByListBox.Add(this.lbLDLSansACTimes, null);
        // Registers this control with the segment list as its ISegmentView.
        this.segmentInfoListbox1.SetView(this);
    }

    /// <summary>
    /// Runs once per type, before any instance uses namePattern or narrationNames.
    /// </summary>
    static FlavorControl()
    {
        namePattern = new Regex("^[a-zA-Z][ A-Za-z0-9\\-\\(\\)\\.]*$");
        narrationNames = new Dictionary<string, string>();
        narrationNames.Add("_90E_A_CC", "Early 90 A The Current Conditions");
        narrationNames.Add("_90E_A_CR", "Early 90 A The Current Radar");
        narrationNames.Add("_90E_A_LF", "Early 90 A The 36 Hour Forecast");
        narrationNames.Add("_90E_B_AL", "Early 90 B Special Regional Information");
        narrationNames.Add("_90E_B_CC", "Early 90 B The Current Conditions");
        narrationNames.Add("_90E_B_CR", "Early 90 B The Current Radar");
        narrationNames.Add("_90E_B_EF", "Early 90 B The Extended Forecast");
        narrationNames.Add("_90E_C_RO", "Early 90 C The Current Conditions");
        narrationNames.Add("_90E_C_CR", "Early 90 C The Current Radar");
        narrationNames.Add("_90E_C_LF", "Early 90 C The 36 Hour Forecast");
        narrationNames.Add("_90E_DFHKM_RF", "Early 90 D/F/H/K/M The Regional Forecast");
        narrationNames.Add("_90E_D_AL", "Early 90 D Special Regional Information");
        narrationNames.Add("_90E_D_CC", "Early 90 D The Current Conditions");
        narrationNames.Add("_90E_D_CR", "Early 90 D The Current Radar");
        narrationNames.Add("_90E_D_LF", "Early 90 D The 36 Hour Forecast");
        narrationNames.Add("_90E_E_CR", "Early 90 E The Current Radar");
        narrationNames.Add("_90E_E_EF", "Early 90 E The Five Day Forecast");
        narrationNames.Add("_90E_FH_CR", "Early 90 F/H The Current Radar");
        narrationNames.Add("_90E_F_CC", "Early 90 F The Current Conditions");
        narrationNames.Add("_90E_F_LF", "Early 90 F The 36 Hour Forecast");
        narrationNames.Add("_90E_HKM_LF", "Early 90 H/K/M The 36 Hour Forecast");
        narrationNames.Add("_90E_HM_AL", "Early 90 H/M Special Regional Information");
        narrationNames.Add("_90E_JM_CR", "Early 90 J/M The Current Radar");
        narrationNames.Add("_90E_JM_TF", "Early 90 J/M The forecast for cities nationwide");
        narrationNames.Add("_90E_J_AL", "Early 90 J Special Regional Information");
        narrationNames.Add("_90E_J_CC", "Early 90 J The Current Conditions");
        narrationNames.Add("_90E_J_EF", "Early 90 J The Extended Forecast");
        narrationNames.Add("_90E_J_LF", "Early 90 J The 36 Hour Forecast");
        narrationNames.Add("_90E_J_OL", "Early 90 J Your region's long range outlook");
        narrationNames.Add("_90E_J_RF", "Early 90 J The Regional Forecast");
        narrationNames.Add("_90E_K_CC", "Early 90 K The Current Conditions");
        narrationNames.Add("_90E_K_CR", "Early 90 K The Current Radar");
        narrationNames.Add("_90E_K_EF", "Early 90 K The Extended Forecast");
        narrationNames.Add("_90L_D_CC", "Late 90 D But first... The Current Local Conditions");
        narrationNames.Add("_90L_D_CR", "Late 90 D The Current Radar");
        narrationNames.Add("_90L_D_LF", "Late 90 D Your Local 36 Hour Forecast");
        narrationNames.Add("_90L_D_RF", "Late 90 D Today's Regional Forecast");
        narrationNames.Add("_90L_E_CR", "Late 90 E The Current Radar");
        narrationNames.Add("_90L_E_EF", "Late 90 E The Extended Forecast");
        narrationNames.Add("_90L_E_LF", "Late 90 E But first... The 36 Hour Forecast");
        narrationNames.Add("_90L_F_CC", "Late 90 F But first... The Current Local Conditions");
        narrationNames.Add("_90L_F_CR", "Late 90 F The Current Radar");
        narrationNames.Add("_90L_F_LF", "Late 90 F Your Local 36 Hour Forecast");
        narrationNames.Add("_90L_F_RF", "Late 90 F Today's Regional Forecast");
        narrationNames.Add("_90L_H_AL", "Late 90 H Special Regional Information");
        narrationNames.Add("_90L_H_CR", "Late 90 H The Current Radar");
        narrationNames.Add("_90L_H_LF", "Late 90 H But first... The 36 Hour Forecast");
        narrationNames.Add("_90L_H_RF", "Late 90 H The Regional Forecast");
        narrationNames.Add("_90L_JMN_AL", "Late 90 J/M/N Special Regional Information");
        narrationNames.Add("_90L_JMN_CR", "Late 90 J/M/N The Current Radar");
        narrationNames.Add("_90L_JMN_RF", "Late 90 J/M/N The Regional Forecast");
        narrationNames.Add("_90L_JMN_TF", "Late 90 J/M/N The Forecast for Cities Nationwide");
        narrationNames.Add("_90L_JN_CC", "Late 90 J/N But first... The Current Local Conditions");
        narrationNames.Add("_90L_JN_EF", "Late 90 J/N The Extended Forecast");
        narrationNames.Add("_90L_JN_LF", "Late 90 J/N Your Local 36 Hour Forecast");
        narrationNames.Add("_90L_JN_OL", "Late 90 J/N Your Region's Long Range Outlook");
        narrationNames.Add("_90L_JN_RO", "Late 90 J/N Current Regional Conditions");
        narrationNames.Add("_90L_K_AL", "Late 90 K Special Regional Information");
        narrationNames.Add("_90L_K_CC", "Late 90 K But first... The Current Local Conditions");
        narrationNames.Add("_90L_K_CR", "Late 90 K The Current Radar");
        narrationNames.Add("_90L_K_EF", "Late 90 K The Extended Forecast");
        narrationNames.Add("_90L_K_LF", "Late 90 K Your Local 36 Hour Forecast");
        narrationNames.Add("_90L_K_RF", "Late 90 K The Regional Forecast");
        narrationNames.Add("_90L_M7_AL", "Late 90 M7 Special Regional Information");
        narrationNames.Add("_90L_M7_CR", "Late 90 M7 The Current Radar");
        narrationNames.Add("_90L_M7_LF", "Late 90 M7 But first... 36 Hour Forecast");
        narrationNames.Add("_90L_M7_RF", "Late 90 M7 Today's Regional Forecast");
        narrationNames.Add("_90L_M7_TF", "Late 90 M7 Today's Forecast for Cities Nationwide");
        narrationNames.Add("_90L_M_LF", "Late 90 M Current Conditions (was incorrectly used)");
        narrationNames.Add("_90L_N7_AL", "Late 90 N7 Special Regional Information");
        narrationNames.Add("_90L_N7_CC", "Late 90 N7 But first... The Current Local Conditions");
        narrationNames.Add("_90L_N7_CR", "Late 90 N7 The Current Radar");
        narrationNames.Add("_90L_N7_EF", "Late 90 N7 The Extended Forecast");
        narrationNames.Add("_90L_N7_LF", "Late 90 N7 Your Local 36 Hour Forecast");
        narrationNames.Add("_90L_N7_LF2", "Late 90 N7 Your Local 36 Hour Forecast (2)");
        narrationNames.Add("_90L_N7_OL", "Late 90 N7 Your Region's Long Range Outlook");
        narrationNames.Add("_90L_N7_RF", "Late 90 N7 Today's Regional Forecast");
        narrationNames.Add("_90L_N7_RO", "Late 90 N7 Current Regional Conditions");
        narrationNames.Add("_90L_N7_RO2", "Late 90 N7 Current Regional Conditions (2)");
        narrationNames.Add("_90L_N7_TF", "Late 90 N7 Today's Forecast for Cities Nationwide");
        narrationNames.Add("_91_DF_CC", "91 D/F But first... The Current Local Conditions");
        narrationNames.Add("_91_D_CR", "91 D The Current Radar");
        narrationNames.Add("_91_D_LF", "91 D Your Local 36 Hour Forecast");
        narrationNames.Add("_91_D_RF", "91 D Today's Regional Forecast");
        narrationNames.Add("_91_E_CR", "91 E The Current Radar.. showing any local precipitation");
        narrationNames.Add("_91_E_EF", "91 E The Extended Forecast");
        narrationNames.Add("_91_E_LF", "91 E But first.. the 36 Hour Forecast");
        narrationNames.Add("_91_F_CR", "91 F The Current Radar");
        narrationNames.Add("_91_FJ_LF", "91 F/J Your Local 36 Hour Forecast");
        narrationNames.Add("_91_F_RF", "91 F Today's Regional Forecast");
        narrationNames.Add("_91_H_AL", "91 H Special Regional Information");
        narrationNames.Add("_91_H_CR", "91 H The Current Radar");
        narrationNames.Add("_91_H_LF", "91 H But first.. the 36 Hour Forecast");
        narrationNames.Add("_91_H_RF", "91 H The Regional Forecast");
        narrationNames.Add("_91_J_AL", "91 J Special Regional Information");
        narrationNames.Add("_91_J_CC", "91 J But first... The Current Local Conditions");
        narrationNames.Add("_91_J_CR", "91 J The Current Radar");
        narrationNames.Add("_91_J_EF", "91 J The Extended Forecast");
        narrationNames.Add("_91_J_OL", "91 J Your region's long range outlook");
        narrationNames.Add("_91_J_RF", "91 J The Regional Forecast");
        narrationNames.Add("_91_J_RO", "91 J Current Regional Conditions");
        narrationNames.Add("_91_J_TF", "91 J The forecast for cities nationwide");
        narrationNames.Add("_91_K_AL", "91 K Special Regional Information");
        narrationNames.Add("_91_K_CC", "91 K But first... The Current Local Conditions");
        narrationNames.Add("_91_K_CR", "91 K The Current Radar");
        narrationNames.Add("_91_KL_EF", "91 K/L The Extended Forecast");
        narrationNames.Add("_91_K_LF", "91 K Your Local 36 Hour Forecast");
        narrationNames.Add("_91_K_RF", "91 K The Regional Forecast");
        narrationNames.Add("_91_L_CC", "91 L But first... The Current Conditions");
        narrationNames.Add("_91_L_CR", "91 L The Current Radar");
        narrationNames.Add("_91_L_LF", "91 L Your Local 36 Hour Forecast");
        narrationNames.Add("_91_L_RF", "91 L The Regional Forecast");
        narrationNames.Add("_91_M_AL", "91 M Special Regional Information");
        narrationNames.Add("_91_M_CR", "91 M The Current Radar");
        narrationNames.Add("_91_M_LF", "91 M But first.. The 36 Hour Forecast");
        narrationNames.Add("_91_M_RF", "91 M The Regional Forecast");
        narrationNames.Add("_91_M_TF", "91 M The forecast for cities nationwide");
        narrationNames.Add("_92_DJL_RF", "92 J/L/94D The Regional Forecast");
        narrationNames.Add("_92_D_CC", "92 D But first... The Current Local Conditions");
        narrationNames.Add("_92_D_CR", "92 D The Current Local Radar");
        narrationNames.Add("_92_D_LF", "92 D Your Local 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_D_RF", "92 D Today's Regional Forecast");
        narrationNames.Add("_92_E_CR", "92 E The Current Local Radar");
        narrationNames.Add("_92_E_EF", "92 E The Extended Forecast");
        narrationNames.Add("_92_E_LF", "92 E But first.. The 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_H_AL", "92 H Special Regional Information");
        narrationNames.Add("_92_H_CR", "92 H The Current Local Radar");
        narrationNames.Add("_92_H_LF", "92 H But first... The 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_H_RF", "92 H The Regional Forecast");
        narrationNames.Add("_92_H_RF2", "92 H The Regional Forecast (2)");
        narrationNames.Add("_92_J_CC", "92 J But first... The Current Local Conditions");
        narrationNames.Add("_92_JM_AL", "92 J/M Special Regional Information");
        narrationNames.Add("_92_JM_LF", "92 J/M Your Local 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_J_EF", "92 J The Extended Forecast");
        narrationNames.Add("_92_JKM_LR", "92 J/K/M Your Local Radar");
        narrationNames.Add("_92_JM_RO", "92 J/M Current Regional Conditions");
        narrationNames.Add("_92_JL_TF", "92 J/L The forecast for cities nationwide");
        narrationNames.Add("_92_JL_TF2", "92 J/L The forecast for cities nationwide (2)");
        narrationNames.Add("_92_K_CC", "92 K But first... The Current Local Conditions");
        narrationNames.Add("_92_K_EF", "92 K The Extended Forecast");
        narrationNames.Add("_92_K_LF", "92 K Your Local 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_KM_RF", "92 K/M The Regional Forecast");
        narrationNames.Add("_92_K_RO", "92 K Regional Conditions");
        narrationNames.Add("_92_L_CC", "92 L But first... The Current Conditions");
        narrationNames.Add("_92_L_CR", "92 L The Current Local Radar");
        narrationNames.Add("_92_L_LF", "92 L Your Local 36 Hour Forecast from the NWS");
        narrationNames.Add("_92_M_EF", "92 M The Extended Forecast");
        narrationNames.Add("_92_M_OL", "92 M Your region's long range outlook");
        narrationNames.Add("_95_D_CC", "U95 D The Current Local Conditions");
        narrationNames.Add("_95_D_CR", "U95 D The Current Radar");
        narrationNames.Add("_95_D_LU3", "U95 D Local Update (3 LU screens)");
        narrationNames.Add("_95_K_LR1", "U95 K Local Radar (2 LU screens)");
        narrationNames.Add("_95_K_LU1", "U95 K Local Update (1 LU screen)");
        narrationNames.Add("_95_K_LU2", "U95 K Local Update (2 LU screens)");
        narrationNames.Add("_95_K_LU3", "U95 K Local Update (3 LU screens)");
        narrationNames.Add("_95_M_LR", "U95 M Local Radar");
        narrationNames.Add("_95_M_LU", "U95 M Local Update (All LU screens)");
    }

    /// <summary>
    /// Disposes the designer component container, then lets the base class dispose the child
    /// controls.
    /// </summary>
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
        ComponentResourceManager resources = new ComponentResourceManager(typeof(FlavorControl));
        this.cbFlavors = new ComboBox();
        this.groupBox1 = new GroupBox();
        this.segmentInfoListbox1 = new SegmentInfoListbox();
        this.gbFlavor = new GroupBox();
        this.tcOptions = new TabControl();
        this.tabPage4 = new TabPage();
        this.groupBox5 = new GroupBox();
        this.label10 = new Label();
        this.lblNarrationSeg = new Label();
        this.cbNarrationList = new ComboBox();
        this.label6 = new Label();
        this.tabPage5 = new TabPage();
        this.gbAdvanced = new GroupBox();
        this.tabControl1 = new TabControl();
        this.tabPage1 = new TabPage();
        this.groupBox4 = new GroupBox();
        this.label9 = new Label();
        this.lbLDLSansACTimes = new ListBox();
        this.lbLDLTimes = new ListBox();
        this.lbCrawlTimes = new ListBox();
        this.nudLDLSansAC = new NumericUpDown();
        this.label8 = new Label();
        this.nudLDL = new NumericUpDown();
        this.label4 = new Label();
        this.nudCrawl = new NumericUpDown();
        this.label7 = new Label();
        this.tabPage2 = new TabPage();
        this.groupBox2 = new GroupBox();
        this.label2 = new Label();
        this.nudLR = new NumericUpDown();
        this.lbLRTimes = new ListBox();
        this.tabPage3 = new TabPage();
        this.groupBox3 = new GroupBox();
        this.cbWarnFlavor = new CheckBox();
        this.label5 = new Label();
        this.label3 = new Label();
        this.label1 = new Label();
        this.btnNew = new Button();
        this.btnDelete = new Button();
        this.btnReset = new Button();
        this.groupBox1.SuspendLayout();
        this.gbFlavor.SuspendLayout();
        this.tcOptions.SuspendLayout();
        this.tabPage4.SuspendLayout();
        this.groupBox5.SuspendLayout();
        this.tabPage5.SuspendLayout();
        this.gbAdvanced.SuspendLayout();
        this.tabControl1.SuspendLayout();
        this.tabPage1.SuspendLayout();
        this.groupBox4.SuspendLayout();
        this.nudLDLSansAC.BeginInit();
        this.nudLDL.BeginInit();
        this.nudCrawl.BeginInit();
        this.tabPage2.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.nudLR.BeginInit();
        this.tabPage3.SuspendLayout();
        this.groupBox3.SuspendLayout();
        base.SuspendLayout();
        this.cbFlavors.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbFlavors.FormattingEnabled = true;
        this.cbFlavors.Location = new Point(0x56, 3);
        this.cbFlavors.Name = "cbFlavors";
        this.cbFlavors.Size = new Size(0x93, 0x15);
        this.cbFlavors.TabIndex = 5;
        this.groupBox1.Controls.Add(this.segmentInfoListbox1);
        this.groupBox1.Location = new Point(6, 15);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new Size(530, 0x126);
        this.groupBox1.TabIndex = 6;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Segments";
        this.segmentInfoListbox1.SetSegmentData(null);
        this.segmentInfoListbox1.Location = new Point(6, 14);
        this.segmentInfoListbox1.MinimumSize = new Size(0xc7, 0x90);
        this.segmentInfoListbox1.Name = "segmentInfoListbox1";
        this.segmentInfoListbox1.Size = new Size(0x206, 0x10a);
        this.segmentInfoListbox1.TabIndex = 0;
        this.gbFlavor.Controls.Add(this.tcOptions);
        this.gbFlavor.Controls.Add(this.groupBox1);
        this.gbFlavor.Enabled = false;
        this.gbFlavor.Location = new Point(3, 30);
        this.gbFlavor.Name = "gbFlavor";
        this.gbFlavor.Size = new Size(0x21e, 0x272);
        this.gbFlavor.TabIndex = 6;
        this.gbFlavor.TabStop = false;
        this.gbFlavor.Text = "Flavor details";
        this.tcOptions.Controls.Add(this.tabPage4);
        this.tcOptions.Controls.Add(this.tabPage5);
        this.tcOptions.Location = new Point(6, 0x13b);
        this.tcOptions.Name = "tcOptions";
        this.tcOptions.SelectedIndex = 0;
        this.tcOptions.Size = new Size(530, 0x134);
        this.tcOptions.TabIndex = 11;
        this.tabPage4.Controls.Add(this.groupBox5);
        this.tabPage4.Location = new Point(4, 0x14);
        this.tabPage4.Name = "tabPage4";
        this.tabPage4.Padding = new Padding(3);
        this.tabPage4.Size = new Size(0x20a, 0x11c);
        this.tabPage4.TabIndex = 0;
        this.tabPage4.Text = "Narration";
        this.tabPage4.UseVisualStyleBackColor = true;
        this.groupBox5.Controls.Add(this.label10);
        this.groupBox5.Controls.Add(this.lblNarrationSeg);
        this.groupBox5.Controls.Add(this.cbNarrationList);
        this.groupBox5.Controls.Add(this.label6);
        this.groupBox5.Location = new Point(6, 3);
        this.groupBox5.Name = "groupBox5";
        this.groupBox5.Size = new Size(510, 0x113);
        this.groupBox5.TabIndex = 0;
        this.groupBox5.TabStop = false;
        this.groupBox5.Text = "Narration";
        this.label10.Location = new Point(6, 0x100);
        this.label10.Name = "label10";
        this.label10.Size = new Size(0x1ee, 0x17);
        this.label10.TabIndex = 3;
        this.label10.Text = "Mr. Hollis was kind enough to record all this narration from scratch just for this project.";
        this.lblNarrationSeg.Location = new Point(0x12, 0x8a);
        this.lblNarrationSeg.Name = "lblNarrationSeg";
        this.lblNarrationSeg.Size = new Size(0xb5, 0x17);
        this.lblNarrationSeg.TabIndex = 2;
        this.lblNarrationSeg.TextAlign = ContentAlignment.TopRight;
        this.cbNarrationList.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbNarrationList.FormattingEnabled = true;
        this.cbNarrationList.Location = new Point(0xcd, 0x87);
        this.cbNarrationList.Name = "cbNarrationList";
        this.cbNarrationList.Size = new Size(0x127, 0x15);
        this.cbNarrationList.TabIndex = 1;
        this.cbNarrationList.SelectedIndexChanged += new EventHandler(this.cbNarrationList_SelectedIndexChanged);
        this.label6.Location = new Point(6, 0x10);
        this.label6.Name = "label6";
        this.label6.Size = new Size(0x1f2, 0x62);
        this.label6.TabIndex = 0;
        this.label6.Text = resources.GetString("label6.Text");
        this.tabPage5.Controls.Add(this.gbAdvanced);
        this.tabPage5.Location = new Point(4, 0x14);
        this.tabPage5.Name = "tabPage5";
        this.tabPage5.Padding = new Padding(3);
        this.tabPage5.Size = new Size(0x20a, 0x11c);
        this.tabPage5.TabIndex = 1;
        this.tabPage5.Text = "Advanced";
        this.tabPage5.UseVisualStyleBackColor = true;
        this.gbAdvanced.Controls.Add(this.tabControl1);
        this.gbAdvanced.Controls.Add(this.label3);
        this.gbAdvanced.Location = new Point(6, 3);
        this.gbAdvanced.Name = "gbAdvanced";
        this.gbAdvanced.Size = new Size(510, 0x113);
        this.gbAdvanced.TabIndex = 10;
        this.gbAdvanced.TabStop = false;
        this.gbAdvanced.Text = "Advanced";
        this.tabControl1.Controls.Add(this.tabPage1);
        this.tabControl1.Controls.Add(this.tabPage2);
        this.tabControl1.Controls.Add(this.tabPage3);
        this.tabControl1.Location = new Point(5, 0x48);
        this.tabControl1.Name = "tabControl1";
        this.tabControl1.SelectedIndex = 0;
        this.tabControl1.Size = new Size(0x1f3, 0xc5);
        this.tabControl1.TabIndex = 9;
        this.tabPage1.Controls.Add(this.groupBox4);
        this.tabPage1.Location = new Point(4, 0x14);
        this.tabPage1.Name = "tabPage1";
        this.tabPage1.Padding = new Padding(3);
        this.tabPage1.Size = new Size(0x1eb, 0xad);
        this.tabPage1.TabIndex = 0;
        this.tabPage1.Text = "LDL && Crawl on/off timings";
        this.tabPage1.UseVisualStyleBackColor = true;
        this.groupBox4.Controls.Add(this.label9);
        this.groupBox4.Controls.Add(this.lbLDLSansACTimes);
        this.groupBox4.Controls.Add(this.lbLDLTimes);
        this.groupBox4.Controls.Add(this.lbCrawlTimes);
        this.groupBox4.Controls.Add(this.nudLDLSansAC);
        this.groupBox4.Controls.Add(this.label8);
        this.groupBox4.Controls.Add(this.nudLDL);
        this.groupBox4.Controls.Add(this.label4);
        this.groupBox4.Controls.Add(this.nudCrawl);
        this.groupBox4.Controls.Add(this.label7);
        this.groupBox4.Location = new Point(7, 6);
        this.groupBox4.Name = "groupBox4";
        this.groupBox4.Size = new Size(0x1de, 0xa6);
        this.groupBox4.TabIndex = 8;
        this.groupBox4.TabStop = false;
        this.groupBox4.Text = "LDL && Crawl Message times";
        this.label9.Location = new Point(9, 0x10);
        this.label9.Name = "label9";
        this.label9.Size = new Size(0x1cf, 40);
        this.label9.TabIndex = 11;
        this.label9.Text = resources.GetString("label9.Text");
        this.lbLDLSansACTimes.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lbLDLSansACTimes.FormattingEnabled = true;
        this.lbLDLSansACTimes.ItemHeight = 14;
        this.lbLDLSansACTimes.Location = new Point(0xac, 0x61);
        this.lbLDLSansACTimes.Name = "lbLDLSansACTimes";
        this.lbLDLSansACTimes.Size = new Size(0x80, 60);
        this.lbLDLSansACTimes.TabIndex = 10;
        this.lbLDLTimes.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lbLDLTimes.FormattingEnabled = true;
        this.lbLDLTimes.ItemHeight = 14;
        this.lbLDLTimes.Location = new Point(6, 0x61);
        this.lbLDLTimes.Name = "lbLDLTimes";
        this.lbLDLTimes.Size = new Size(0x80, 60);
        this.lbLDLTimes.TabIndex = 10;
        this.lbCrawlTimes.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lbCrawlTimes.FormattingEnabled = true;
        this.lbCrawlTimes.ItemHeight = 14;
        this.lbCrawlTimes.Location = new Point(0x155, 0x61);
        this.lbCrawlTimes.Name = "lbCrawlTimes";
        this.lbCrawlTimes.Size = new Size(0x80, 60);
        this.lbCrawlTimes.TabIndex = 10;
        this.nudLDLSansAC.DecimalPlaces = 3;
        this.nudLDLSansAC.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        int[] bits = new int[4];
        bits[0] = 0x19;
        bits[3] = 0x20000;
        this.nudLDLSansAC.Increment = new decimal(bits);
        this.nudLDLSansAC.Location = new Point(0xac, 0x47);
        int[] numArray2 = new int[4];
        numArray2[0] = 0x3e7;
        this.nudLDLSansAC.Maximum = new decimal(numArray2);
        this.nudLDLSansAC.Name = "nudLDLSansAC";
        this.nudLDLSansAC.Size = new Size(0x80, 20);
        this.nudLDLSansAC.TabIndex = 9;
        this.nudLDLSansAC.TextAlign = HorizontalAlignment.Right;
        this.label8.AutoSize = true;
        this.label8.Location = new Point(0x155, 0x37);
        this.label8.Name = "label8";
        this.label8.Size = new Size(0x4f, 13);
        this.label8.TabIndex = 0;
        this.label8.Text = "Crawl Message";
        this.nudLDL.DecimalPlaces = 3;
        this.nudLDL.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        int[] numArray3 = new int[4];
        numArray3[0] = 0x19;
        numArray3[3] = 0x20000;
        this.nudLDL.Increment = new decimal(numArray3);
        this.nudLDL.Location = new Point(6, 0x47);
        int[] numArray4 = new int[4];
        numArray4[0] = 0x3e7;
        this.nudLDL.Maximum = new decimal(numArray4);
        this.nudLDL.Name = "nudLDL";
        this.nudLDL.Size = new Size(0x80, 20);
        this.nudLDL.TabIndex = 9;
        this.nudLDL.TextAlign = HorizontalAlignment.Right;
        this.label4.AutoSize = true;
        this.label4.Location = new Point(0xac, 0x37);
        this.label4.Name = "label4";
        this.label4.Size = new Size(0x4f, 13);
        this.label4.TabIndex = 0;
        this.label4.Text = "LDL (No Crawl)";
        this.nudCrawl.DecimalPlaces = 3;
        this.nudCrawl.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        int[] numArray5 = new int[4];
        numArray5[0] = 0x19;
        numArray5[3] = 0x20000;
        this.nudCrawl.Increment = new decimal(numArray5);
        this.nudCrawl.Location = new Point(0x155, 0x47);
        int[] numArray6 = new int[4];
        numArray6[0] = 0x3e7;
        this.nudCrawl.Maximum = new decimal(numArray6);
        this.nudCrawl.Name = "nudCrawl";
        this.nudCrawl.Size = new Size(0x80, 20);
        this.nudCrawl.TabIndex = 9;
        this.nudCrawl.TextAlign = HorizontalAlignment.Right;
        this.label7.AutoSize = true;
        this.label7.Location = new Point(6, 0x37);
        this.label7.Name = "label7";
        this.label7.Size = new Size(0x1b, 13);
        this.label7.TabIndex = 0;
        this.label7.Text = "LDL";
        this.tabPage2.Controls.Add(this.groupBox2);
        this.tabPage2.Location = new Point(4, 0x14);
        this.tabPage2.Name = "tabPage2";
        this.tabPage2.Padding = new Padding(3);
        this.tabPage2.Size = new Size(0x1eb, 0xad);
        this.tabPage2.TabIndex = 1;
        this.tabPage2.Text = "Local Radar Animation timings";
        this.tabPage2.UseVisualStyleBackColor = true;
        this.groupBox2.Controls.Add(this.label2);
        this.groupBox2.Controls.Add(this.nudLR);
        this.groupBox2.Controls.Add(this.lbLRTimes);
        this.groupBox2.Location = new Point(6, 6);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new Size(0x1de, 0xa4);
        this.groupBox2.TabIndex = 9;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Local Radar Timings";
        this.label2.Location = new Point(6, 13);
        this.label2.Name = "label2";
        this.label2.Size = new Size(0x137, 0x90);
        this.label2.TabIndex = 11;
        this.label2.Text = resources.GetString("label2.Text");
        this.nudLR.DecimalPlaces = 3;
        this.nudLR.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        int[] numArray7 = new int[4];
        numArray7[0] = 0x19;
        numArray7[3] = 0x20000;
        this.nudLR.Increment = new decimal(numArray7);
        this.nudLR.Location = new Point(0x143, 15);
        int[] numArray8 = new int[4];
        numArray8[0] = 0x3e7;
        this.nudLR.Maximum = new decimal(numArray8);
        this.nudLR.Name = "nudLR";
        this.nudLR.Size = new Size(0x95, 20);
        this.nudLR.TabIndex = 9;
        this.nudLR.TextAlign = HorizontalAlignment.Right;
        this.lbLRTimes.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lbLRTimes.FormattingEnabled = true;
        this.lbLRTimes.ItemHeight = 14;
        this.lbLRTimes.Location = new Point(0x143, 0x29);
        this.lbLRTimes.Name = "lbLRTimes";
        this.lbLRTimes.Size = new Size(0x95, 0x74);
        this.lbLRTimes.TabIndex = 10;
        this.tabPage3.Controls.Add(this.groupBox3);
        this.tabPage3.Location = new Point(4, 0x14);
        this.tabPage3.Name = "tabPage3";
        this.tabPage3.Padding = new Padding(3);
        this.tabPage3.Size = new Size(0x1eb, 0xad);
        this.tabPage3.TabIndex = 2;
        this.tabPage3.Text = "Warning Crawl Flavor";
        this.tabPage3.UseVisualStyleBackColor = true;
        this.groupBox3.Controls.Add(this.cbWarnFlavor);
        this.groupBox3.Controls.Add(this.label5);
        this.groupBox3.Location = new Point(6, 4);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new Size(0x1de, 0xa4);
        this.groupBox3.TabIndex = 10;
        this.groupBox3.TabStop = false;
        this.groupBox3.Text = "Warning Crawl Flavor";
        this.cbWarnFlavor.AutoSize = true;
        this.cbWarnFlavor.Location = new Point(0xa1, 0x6f);
        this.cbWarnFlavor.Name = "cbWarnFlavor";
        this.cbWarnFlavor.Size = new Size(0x9c, 0x11);
        this.cbWarnFlavor.TabIndex = 12;
        this.cbWarnFlavor.Text = "Enable warning crawl flavor";
        this.cbWarnFlavor.UseVisualStyleBackColor = true;
        this.cbWarnFlavor.CheckedChanged += new EventHandler(this.cbWarnFlavor_CheckedChanged);
        this.label5.Location = new Point(6, 13);
        this.label5.Name = "label5";
        this.label5.Size = new Size(0x1d2, 70);
        this.label5.TabIndex = 11;
        this.label5.Text = resources.GetString("label5.Text");
        this.label3.Location = new Point(6, 0x10);
        this.label3.Name = "label3";
        this.label3.Size = new Size(0x1f2, 0x3b);
        this.label3.TabIndex = 0;
        this.label3.Text = resources.GetString("label3.Text");
        this.label1.AutoSize = true;
        this.label1.Location = new Point(8, 6);
        this.label1.Name = "label1";
        this.label1.Size = new Size(0x48, 13);
        this.label1.TabIndex = 7;
        this.label1.Text = "Select Flavor:";
        this.btnNew.Location = new Point(0xf9, 1);
        this.btnNew.Name = "btnNew";
        this.btnNew.Size = new Size(0x3a, 0x17);
        this.btnNew.TabIndex = 8;
        this.btnNew.Text = "New...";
        this.btnNew.UseVisualStyleBackColor = true;
        this.btnNew.Click += new EventHandler(this.btnNew_Click);
        this.btnDelete.Enabled = false;
        this.btnDelete.Location = new Point(0x13f, 1);
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.Size = new Size(0x3a, 0x17);
        this.btnDelete.TabIndex = 8;
        this.btnDelete.Text = "Delete";
        this.btnDelete.UseVisualStyleBackColor = true;
        this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
        this.btnReset.ForeColor = Color.DarkRed;
        this.btnReset.Location = new Point(0x1bc, 1);
        this.btnReset.Name = "btnReset";
        this.btnReset.Size = new Size(0x4b, 0x17);
        this.btnReset.TabIndex = 9;
        this.btnReset.Text = "Reset...";
        this.btnReset.UseVisualStyleBackColor = true;
        this.btnReset.Click += new EventHandler(this.btnReset_Click);
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.btnReset);
        base.Controls.Add(this.btnDelete);
        base.Controls.Add(this.btnNew);
        base.Controls.Add(this.label1);
        base.Controls.Add(this.gbFlavor);
        base.Controls.Add(this.cbFlavors);
        base.Name = "FlavorControl";
        base.Size = new Size(0x224, 0x295);
        this.groupBox1.ResumeLayout(false);
        this.gbFlavor.ResumeLayout(false);
        this.tcOptions.ResumeLayout(false);
        this.tabPage4.ResumeLayout(false);
        this.groupBox5.ResumeLayout(false);
        this.tabPage5.ResumeLayout(false);
        this.gbAdvanced.ResumeLayout(false);
        this.tabControl1.ResumeLayout(false);
        this.tabPage1.ResumeLayout(false);
        this.groupBox4.ResumeLayout(false);
        this.groupBox4.PerformLayout();
        this.nudLDLSansAC.EndInit();
        this.nudLDL.EndInit();
        this.nudCrawl.EndInit();
        this.tabPage2.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.nudLR.EndInit();
        this.tabPage3.ResumeLayout(false);
        this.groupBox3.ResumeLayout(false);
        this.groupBox3.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// Marks Enter as handled and suppresses its key press so Enter does nothing else in the box.
    /// The value is taken in nudLDLSansAC_KeyUp on key release.
    /// </summary>
    private void nudLDLSansAC_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
        }
    }

    /// <summary>
    /// Clears the narration target first, so the drop-down never edits a segment of the previously
    /// chosen flavor. Delete is enabled only while more than one flavor exists, so deleting can
    /// never empty the list.
    /// </summary>
    private void cbFlavors_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.SetSelectedSegment(null);
        if (this.cbFlavors.SelectedIndex > -1)
        {
            int selectedIndex = this.cbFlavors.SelectedIndex;
            this.gbFlavor.Enabled = true;
            this.btnDelete.Enabled = this.flavors.Count > 1;
            // The selected index is also the flavor index, because RefreshFlavorList filled the
            // combo box in the sorted order of flavors.
            this.segmentInfoListbox1.SetSegmentData(this.flavors[selectedIndex]);
        }
        else
        {
            this.btnDelete.Enabled = false;
            this.gbFlavor.Enabled = false;
        }
    }

    /// <summary>
    /// Removing an entry shifts every later entry one place. Since ShowTimes labels entries by
    /// position, the ON and OFF labels after it swap.
    /// </summary>
    private void lbLDLSansACTimes_DoubleClick(object sender, EventArgs e)
    {
        ListBox key = (ListBox) sender;
        List<double> list = this.timesByListBox[key];
        if (key.SelectedIndex > -1)
        {
            int selectedIndex = key.SelectedIndex;
            list.RemoveAt(selectedIndex);
            this.ShowTimes(key, list);
            if (key.Items.Count > 0)
            {
                // Keeps the selection at the same position, or on the new last item. Example: with
                // 3 items, removing index 2 leaves 2 items, so index 1 is selected. Removing the
                // only item leaves nothing selected.
                key.SelectedIndex = (selectedIndex < key.Items.Count) ? selectedIndex : (key.Items.Count - 1);
            }
        }
    }

    /// <summary>
    /// Adds the box's current value on Enter release. Values already in the list are ignored, so
    /// each time appears once. The list is re-sorted so the ON/OFF pairing in ShowTimes follows
    /// time order.
    /// </summary>
    private void nudLDLSansAC_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            NumericUpDown key = (NumericUpDown) sender;
            ListBox box = this.listBoxByUpDown[key];
            List<double> list = this.timesByListBox[box];
            // Rounding to 3 places gives equal entries the same double, so the exact-equality
            // Contains check finds duplicates. Example: 12.3456 becomes 12.346.
            double item = Math.Round((double) key.Value, 3);
            if (!list.Contains(item))
            {
                list.Add(item);
                list.Sort();
                this.ShowTimes(box, list);
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole box from the list. Labels alternate by position: even indexes get the
    /// first label and odd indexes the second. Example: [1.5, 4.25, 10] shows "ON  - 001.500", "OFF
    /// - 004.250", "ON  - 010.000". The local radar box uses "Animate - " and "Frame 6 - " instead.
    /// </summary>
    private void ShowTimes(ListBox listBox, List<double> times)
    {
        listBox.BeginUpdate();
        listBox.Items.Clear();
        string str = (listBox == this.lbLRTimes) ? "Animate - " : "ON  - ";
        string str2 = (listBox == this.lbLRTimes) ? "Frame 6 - " : "OFF - ";
        bool flag = true;
        foreach (double num in times)
        {
            // "000.000" pads to at least three integer digits and always three decimals. With the
            // fixed-width font, the entries line up.
            listBox.Items.Add(((flag ? str : str2) + num.ToString("000.000", TextUtil.Culture)));
            flag = !flag;
        }
        listBox.EndUpdate();
    }

    /// <summary>
    /// Returns the live list, including every edit made here.
    /// </summary>
    public List<ForecastSet> GetFlavors()
    {
        return this.flavors;
    }

    /// <summary>
    /// Keeps the given list and rebuilds the combo box, which also sorts the list in place.
    /// </summary>
    public void SetFlavors(List<ForecastSet> flavorList)
    {
        this.flavors = flavorList;
        this.RefreshFlavorList();
    }

    public void SetPlaylist(PlaylistControl playlistControl)
    {
        this.playlist = playlistControl;
    }

    /// <summary>
    /// Sorting happens before the combo box is filled, so combo position i always names flavors[i].
    /// The playlist is told to refresh its flavors each time. Afterwards no flavor counts as
    /// selected, so Delete and the details group are disabled.
    /// </summary>
    private void RefreshFlavorList()
    {
        this.cbFlavors.BeginUpdate();
        this.cbFlavors.Items.Clear();
        if (this.flavors != null)
        {
            this.flavors.Sort();
            foreach (ForecastSet flavor in this.flavors)
            {
                this.cbFlavors.Items.Add(flavor.GetTitle());
            }
        }
        this.cbFlavors.EndUpdate();
        this.playlist.RefreshFlavors();
        this.btnDelete.Enabled = false;
        this.gbFlavor.Enabled = false;
    }

    /// <summary>
    /// The list is stored by reference. Later adds and removes in lbLDLTimes change the caller's
    /// list.
    /// </summary>
    public void SetStartOffsets(List<double> times)
    {
        this.timesByListBox[this.lbLDLTimes] = times;
        this.ShowTimes(this.lbLDLTimes, times);
    }

    /// <summary>
    /// Backs lbCrawlTimes with the caller's list, edited in place.
    /// </summary>
    public void SetEndOffsets(List<double> times)
    {
        this.timesByListBox[this.lbCrawlTimes] = times;
        this.ShowTimes(this.lbCrawlTimes, times);
    }

    /// <summary>
    /// Backs lbLRTimes with the caller's list. That box shows the Animate and Frame 6 labels.
    /// </summary>
    public void SetLowerBounds(List<double> times)
    {
        this.timesByListBox[this.lbLRTimes] = times;
        this.ShowTimes(this.lbLRTimes, times);
    }

    /// <summary>
    /// Backs lbLDLSansACTimes with the caller's list, edited in place.
    /// </summary>
    public void SetUpperBounds(List<double> times)
    {
        this.timesByListBox[this.lbLDLSansACTimes] = times;
        this.ShowTimes(this.lbLDLSansACTimes, times);
    }

    /// <summary>
    /// A change of the check state raises cbWarnFlavor_CheckedChanged, which passes the value on to
    /// the segment list.
    /// </summary>
    public void SetLocalUpdateEnabled(bool enabled)
    {
        this.cbWarnFlavor.Checked = enabled;
    }

    /// <summary>
    /// Disabling also unchecks the box. Enabling keeps the current check state.
    /// </summary>
    public void SetApplyEnabled(bool enabled)
    {
        this.cbWarnFlavor.Enabled = enabled;
        this.cbWarnFlavor.Checked = enabled && this.cbWarnFlavor.Checked;
    }

    /// <summary>
    /// Rebuilds the narration drop-down for the segment, or empties and disables it for null. The
    /// field is assigned first, so selection changes raised while refilling write to the new
    /// segment.
    /// </summary>
    public void SetSelectedSegment(WeatherProduct segment)
    {
        this.selectedSegment = segment;
        this.cbNarrationList.Items.Clear();
        if (segment != null)
        {
            this.lblNarrationSeg.Text = "Narration for " + segment.GetName() + ":";
            if (segment.GetCodes() != null)
            {
                this.lblNarrationSeg.Enabled = true;
                this.cbNarrationList.Enabled = true;
                this.cbNarrationList.BeginUpdate();
                // Entry 0 stands for no narration. Drop-down index = segment index + 1, so the
                // segment index -1 shows as entry 0.
                this.cbNarrationList.Items.Add("<no narration>");
                // Items are added in code order, so entry k + 1 matches code k.
                segment.GetCodes().ForEach(new Action<string>(this.AddNarrationItem));
                this.cbNarrationList.EndUpdate();
                this.cbNarrationList.SelectedIndex = segment.GetSelectedIndex() + 1;
            }
            else
            {
                this.lblNarrationSeg.Enabled = false;
                this.cbNarrationList.Enabled = false;
            }
        }
        else
        {
            this.lblNarrationSeg.Text = string.Empty;
            this.cbNarrationList.Enabled = false;
        }
    }

    /// <summary>
    /// Passes this control as the InputForm's INameChecker. A new flavor copies the selected flavor
    /// through Duplicate, or is a default flavor when none is selected.
    /// </summary>
    private void btnNew_Click(object sender, EventArgs e)
    {
        this.inputForm = new InputForm("New Flavor", "Type the name of the new flavor. This cannot be the same name as an existing flavor.", this);
        if (this.inputForm.ShowDialog() == DialogResult.OK)
        {
            int selectedIndex = this.cbFlavors.SelectedIndex;
            ForecastSet item = (selectedIndex > -1) ? this.flavors[selectedIndex].Duplicate() : ForecastSet.CreateDefault();
            item.SetTitle(this.inputForm.GetInput());
            this.flavors.Add(item);
            this.RefreshFlavorList();
            // RefreshFlavorList re-sorted the list, so the new flavor is found again by its title.
            // Setting the index raises cbFlavors_SelectedIndexChanged, which enables the details
            // for it.
            this.cbFlavors.SelectedIndex = this.flavors.FindIndex(i => i.GetTitle().Equals(item.GetTitle()));
        }
    }

    /// <summary>
    /// The title check is exact and case-sensitive. Example: "Early 90 (A)" passes if unused, while
    /// "9am" and an empty string fail the pattern.
    /// </summary>
    public bool IsValidName(string name)
    {
        return (!this.flavors.Exists(i => i.GetTitle().Equals(name)) && namePattern.Match(name).Success);
    }

    /// <summary>
    /// Uses the combo index as the flavor index. The button is enabled only while a flavor is
    /// selected and more than one exists.
    /// </summary>
    private void btnDelete_Click(object sender, EventArgs e)
    {
        ForecastSet item = this.flavors[this.cbFlavors.SelectedIndex];
        this.flavors.Remove(item);
        // The removed flavor is also passed to TextUtil.Config, beyond the local list.
        TextUtil.Config.DetachSource(item);
        this.RefreshFlavorList();
    }

    /// <summary>
    /// Restores built-in flavors by title. Every flavor whose title appears in a fresh catalog is
    /// dropped, including one the user edited, and the whole catalog is appended. Flavors with
    /// other titles are kept. Example: {A edited, Custom} with catalog {A, B} becomes {Custom, A,
    /// B} before the refresh sorts it.
    /// </summary>
    private void btnReset_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("Reset all built-in flavors to their original state? All changes you made to built-in flavors will be lost, and any built-in flavors you deleted will be recreated. Only built-in flavors are affected; custom flavors you created will NOT be altered or deleted.", "Reset built-in flavors", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
        {
            List<ForecastSet> list = ForecastSet.CreateCatalog();
            this.flavors.RemoveAll(i => list.Exists(j => j.GetTitle().Equals(i.GetTitle())));
            this.flavors.AddRange(list);
            // Objects from TextUtil.Config.GetAllSongs that point at a flavor are repointed to the
            // flavor now in the list with the same title. Otherwise they would keep referring to
            // the discarded instance. A null flavor, or a title no longer in the list, is left
            // as it was.
            TextUtil.Config.GetAllSongs().ForEach(c => c.SetFlavor((((c.GetFlavor() != null) && this.flavors.Exists(f => f.GetTitle().Equals(c.GetFlavor().GetTitle()))) ? this.flavors.Find(m => m.GetTitle().Equals(c.GetFlavor().GetTitle())) : c.GetFlavor())));
            this.RefreshFlavorList();
        }
    }

    /// <summary>
    /// Fires both on user clicks and on SetLocalUpdateEnabled and SetApplyEnabled, so the segment
    /// list always follows the box.
    /// </summary>
    private void cbWarnFlavor_CheckedChanged(object sender, EventArgs e)
    {
        this.segmentInfoListbox1.SetLocalUpdateEnabled(this.cbWarnFlavor.Checked);
    }

    /// <summary>
    /// Converts back from drop-down position to segment index, so entry 0 stores -1. Nothing is
    /// written while no segment is selected.
    /// </summary>
    private void cbNarrationList_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.selectedSegment != null)
        {
            this.selectedSegment.SelectIndex(this.cbNarrationList.SelectedIndex - 1);
        }
    }

    /// <summary>
    /// Looks each code up in the static table. A code without an entry makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private void AddNarrationItem(string code)
    {
        this.cbNarrationList.Items.Add(narrationNames[code]);
    }
}
