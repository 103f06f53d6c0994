/*
 * Edits a set of seasons, each a DateSeries holding one or more dates within a single year. The
 * entries of all seasons are merged into one sorted list that backs the left list box row for row,
 * so a season appears once per date and each row maps back to its season through GetOwner.
 * Selecting a row fills the right list with that season's dates and hands the season to the
 * playlist control. Adding, removing and creating all rebuild the lists through RefreshSeasons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal sealed class SeasonControl : UserControl, INameChecker
{
    private List<DateSeries> seasons;
    /// <summary>
    /// Holds the flattened entries of every season, sorted by DateEntry's own ordering. Index i
    /// here is row i of lbSeasons, which is why GetSelectedSeason can index this list with the list
    /// box selection.
    /// </summary>
    private List<DateSeries.DateEntry> seasonEntries;
    private InputForm inputForm;
    private PlaylistControl playlistControl;
    /// <summary>
    /// Requires a leading ASCII letter followed only by letters and spaces: "Late Fall" passes,
    /// while "2nd Half" and an empty name fail.
    /// </summary>
    private static readonly Regex SeasonNamePattern = new Regex("^[a-zA-Z][ A-Za-z]*$");
    private IContainer components;
    private ListBox lbSeasons;
    private DateTimePicker dateTimePicker1;
    private ListBox lbSeasonDates;
    private Button btnNew;
    private Button btnDelete;
    private Button btnAddDate;
    private GroupBox gbSeasonDates;
    private GroupBox groupBox2;

    public SeasonControl()
    {
        this.InitializeComponent();
        this.seasons = new List<DateSeries>();
        this.seasonEntries = new List<DateSeries.DateEntry>();
        DateTime now = DateTime.Now;
        // The picker is held to the current year, so every added date shares its year with the
        // dates btnNew creates.
        this.dateTimePicker1.MaxDate = new DateTime(now.Year, 12, 0x1f);
        this.dateTimePicker1.MinDate = new DateTime(now.Year, 1, 1);
        this.lbSeasons.SelectedIndexChanged += new EventHandler(this.lbSeasons_SelectedIndexChanged);
        this.dateTimePicker1.ValueChanged += new EventHandler(this.dateTimePicker1_ValueChanged);
        this.lbSeasonDates.DoubleClick += new EventHandler(this.lbSeasonDates_DoubleClick);
    }

    private void lbSeasonDates_DoubleClick(object sender, EventArgs e)
    {
        // Requires a selected date and at least two dates, so a season never drops to zero dates;
        // a January 1 entry is also kept.
        if ((this.lbSeasonDates.SelectedIndex > -1) && (this.lbSeasonDates.Items.Count > 1))
        {
            int selectedIndex = this.lbSeasonDates.SelectedIndex;
            DateSeries season = this.GetSelectedSeason();
            // The date list was filled from GetEntries in the same order, so its row index picks
            // the matching entry.
            DateSeries.DateEntry entry = season.GetEntries()[selectedIndex];
            if ((entry.GetDate().Day != 1) || (entry.GetDate().Month != 1))
            {
                season.RemoveDate(entry.GetDate());
                this.RefreshSeasons();
                // Reselects the season's first row in the merged list. The object casts make this
                // an identity check, and changing the selection refills the date list through
                // lbSeasons_SelectedIndexChanged.
                this.lbSeasons.SelectedIndex = this.seasonEntries.FindIndex(dummy => (object)dummy.GetOwner() == (object)season);
            }
        }
    }

    private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
    {
        this.UpdateAddDateButton();
    }

    private DateTime GetPickerDate()
    {
        DateTime time = this.dateTimePicker1.Value;
        // Drops the time of day so the value can match dates compared in UpdateAddDateButton; for
        // example, March 5 at 14:30 becomes March 5 at midnight.
        return new DateTime(time.Year, time.Month, time.Day);
    }

    private void UpdateAddDateButton()
    {
        DateTime date = this.GetPickerDate();
        // Checks the entries of every season, not just the selected one, so February 29 or a date
        // already used anywhere leaves Add disabled.
        this.btnAddDate.Enabled = ((date.Month != 2) || (date.Day != 0x1d)) && !this.seasonEntries.Exists(dummy => dummy.GetDate().Equals(date));
    }

    private void lbSeasons_SelectedIndexChanged(object sender, EventArgs e)
    {
        int selectedIndex = this.lbSeasons.SelectedIndex;
        this.gbSeasonDates.Enabled = this.btnDelete.Enabled = selectedIndex > -1;
        this.gbSeasonDates.Text = (selectedIndex > -1) ? (this.seasonEntries[selectedIndex].GetOwner().GetName() + " Dates") : string.Empty;
        if (this.gbSeasonDates.Enabled)
        {
            // playlistControl must be set through SetPlaylistControl before any selection change,
            // because both branches call it.
            this.FillListBox(this.lbSeasonDates, this.GetSelectedSeason().GetEntries(), false);
            this.playlistControl.SetSeason(this.GetSelectedSeason());
        }
        else
        {
            this.lbSeasonDates.Items.Clear();
            this.playlistControl.SetSeason(null);
        }
    }

    private DateSeries GetSelectedSeason()
    {
        // Valid only while a row is selected; at -1 the list indexer throws
        // ArgumentOutOfRangeException.
        return this.seasonEntries[this.lbSeasons.SelectedIndex].GetOwner();
    }

    private void FillListBox(ListBox listBox, List<DateSeries.DateEntry> entries, bool showSeasonNames)
    {
        listBox.SelectedIndex = -1;
        listBox.Items.Clear();
        listBox.BeginUpdate();
        foreach (DateSeries.DateEntry entry in entries)
        {
            listBox.Items.Add(showSeasonNames ? entry.ToString() : entry.GetDate().ToString("MMM dd", TextUtil.Culture));
        }
        listBox.EndUpdate();
    }

    public PlaylistControl GetPlaylistControl()
    {
        return this.playlistControl;
    }

    public void SetPlaylistControl(PlaylistControl control)
    {
        this.playlistControl = control;
    }

    public List<DateSeries> GetSeasons()
    {
        return this.seasons;
    }

    public void SetSeasons(List<DateSeries> value)
    {
        // Keeps the caller's list itself, so seasons that btnNew adds go into that same list.
        this.seasons = value;
        this.RefreshSeasons();
    }

    private void RefreshSeasons()
    {
        this.seasonEntries.Clear();
        foreach (DateSeries season in this.seasons)
        {
            this.seasonEntries.AddRange(season.GetEntries());
        }
        this.seasonEntries.Sort();
        this.FillListBox(this.lbSeasons, this.seasonEntries, true);
        // Selects the last entry dated before now. With the entries in date order, this is the
        // season in effect today: for dates Jan 1, Mar 20 and Jun 21 with today Apr 10, it picks
        // row 1. If no entry is earlier, the result is -1 and nothing is selected.
        lbSeasons.SelectedIndex = seasonEntries.FindLastIndex(dummy => dummy.GetDate() < DateTime.Now);
        this.UpdateAddDateButton();
    }

    private void btnNew_Click(object sender, EventArgs e)
    {
        this.inputForm = new InputForm("New Season", "Type the name of the new season. The name must be unique; you cannot type the name of a season that already exists.", this);
        this.inputForm.SetMaxLength(20);
        if (this.inputForm.ShowDialog() == DialogResult.OK)
        {
            DateTime date = new DateTime(DateTime.Now.Year, 1, 1);
            // Walks forward from January 1 to the first date no season uses, skipping February 29;
            // for example, if Jan 1 and Jan 2 are taken, the new season gets Jan 3.
            while (seasonEntries.Exists(entry => entry.GetDate() == date) || ((date.Month == 2) && (date.Day == 29)))
            {
                date = date.AddDays(1.0);
            }
            // If every day is taken, the walk rolls into the next year. The year then differs from
            // the first entry's year (or from the current year when there are no entries), and the
            // season is refused.
            if (date.Year == ((seasonEntries.Count == 0) ? DateTime.Now.Year : seasonEntries[0].GetDate().Year))
            {
                DateSeries season = new DateSeries(this.inputForm.GetInput(), date);
                this.seasons.Add(season);
                this.RefreshSeasons();
            }
            else
            {
                MessageBox.Show("All possible dates of the year have been utilized. Delete some dates to add a new season.", "Unable to create new season", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }

    public bool IsValidName(string name)
    {
        return !this.seasons.Exists(dummy => dummy.GetName().Equals(name)) && SeasonNamePattern.Match(name).Success;
    }

    private void btnAddDate_Click(object sender, EventArgs e)
    {
        this.GetSelectedSeason().AddDate(this.GetPickerDate());
        this.RefreshSeasons();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        // The season owning January 1 is kept so that some season always starts the year.
        if (this.GetSelectedSeason().GetEntries().Exists(dummy => ((dummy.GetDate().Day == 1) && (dummy.GetDate().Month == 1))))
        {
            MessageBox.Show("This season cannot be deleted because there must be at least one season which has a start date of January 1st.", "Cannot delete", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        else
        {
            TextUtil.Config.Seasons.Remove(this.GetSelectedSeason());
            this.gbSeasonDates.Text = string.Empty;
            this.RefreshSeasons();
            this.playlistControl.RefreshFlavors();
        }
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
        this.lbSeasons = new ListBox();
        this.dateTimePicker1 = new DateTimePicker();
        this.lbSeasonDates = new ListBox();
        this.btnNew = new Button();
        this.btnDelete = new Button();
        this.btnAddDate = new Button();
        this.gbSeasonDates = new GroupBox();
        this.groupBox2 = new GroupBox();
        this.gbSeasonDates.SuspendLayout();
        this.groupBox2.SuspendLayout();
        base.SuspendLayout();

        // lbSeasons
        this.lbSeasons.FormattingEnabled = true;
        this.lbSeasons.Location = new Point(6, 50);
        this.lbSeasons.Name = "lbSeasons";
        this.lbSeasons.Size = new Size(0x88, 0x5f);
        this.lbSeasons.TabIndex = 0;

        // dateTimePicker1
        this.dateTimePicker1.CustomFormat = "MMM dd";
        this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
        this.dateTimePicker1.Location = new Point(6, 0x16);
        this.dateTimePicker1.Name = "dateTimePicker1";
        this.dateTimePicker1.Size = new Size(0x45, 20);
        this.dateTimePicker1.TabIndex = 1;

        // lbSeasonDates
        this.lbSeasonDates.FormattingEnabled = true;
        this.lbSeasonDates.Location = new Point(6, 50);
        this.lbSeasonDates.Name = "lbSeasonDates";
        this.lbSeasonDates.Size = new Size(120, 0x5f);
        this.lbSeasonDates.TabIndex = 0;

        // btnNew
        this.btnNew.Location = new Point(9, 0x15);
        this.btnNew.Name = "btnNew";
        this.btnNew.Size = new Size(0x3b, 0x17);
        this.btnNew.TabIndex = 3;
        this.btnNew.Text = "New...";
        this.btnNew.UseVisualStyleBackColor = true;
        this.btnNew.Click += new EventHandler(this.btnNew_Click);

        // btnDelete
        this.btnDelete.Enabled = false;
        this.btnDelete.Location = new Point(0x4a, 0x15);
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.Size = new Size(0x44, 0x17);
        this.btnDelete.TabIndex = 4;
        this.btnDelete.Text = "Delete";
        this.btnDelete.UseVisualStyleBackColor = true;
        this.btnDelete.Click += new EventHandler(this.btnDelete_Click);

        // btnAddDate
        this.btnAddDate.Location = new Point(0x51, 0x15);
        this.btnAddDate.Name = "btnAddDate";
        this.btnAddDate.Size = new Size(0x2d, 0x17);
        this.btnAddDate.TabIndex = 3;
        this.btnAddDate.Text = "Add";
        this.btnAddDate.UseVisualStyleBackColor = true;
        this.btnAddDate.Click += new EventHandler(this.btnAddDate_Click);

        // gbSeasonDates
        this.gbSeasonDates.Controls.Add(this.lbSeasonDates);
        this.gbSeasonDates.Controls.Add(this.dateTimePicker1);
        this.gbSeasonDates.Controls.Add(this.btnAddDate);
        this.gbSeasonDates.Enabled = false;
        this.gbSeasonDates.Location = new Point(0xb3, 3);
        this.gbSeasonDates.Name = "gbSeasonDates";
        this.gbSeasonDates.Size = new Size(0x87, 0x98);
        this.gbSeasonDates.TabIndex = 5;
        this.gbSeasonDates.TabStop = false;
        this.gbSeasonDates.Text = "Season Dates";

        // groupBox2
        this.groupBox2.Controls.Add(this.lbSeasons);
        this.groupBox2.Controls.Add(this.btnNew);
        this.groupBox2.Controls.Add(this.btnDelete);
        this.groupBox2.Location = new Point(3, 3);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new Size(0x9a, 0x98);
        this.groupBox2.TabIndex = 5;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Seasons";

        // SeasonControl
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.groupBox2);
        base.Controls.Add(this.gbSeasonDates);
        base.Name = "SeasonControl";
        base.Size = new Size(0x145, 0xa4);
        this.gbSeasonDates.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        base.ResumeLayout(false);
    }
}
