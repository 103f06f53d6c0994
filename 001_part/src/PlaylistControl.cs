/*
 * Ties one season's song list from the profile to a list box and a details panel. SetSeason swaps
 * in the list, RefreshSongs sorts it and rebuilds the rows, and ShowSong copies the selected song
 * into the editors. The editors' change handlers write straight into the selected QueueItem unless
 * the loading flag is set. At most one song plays as a preview, tracked in previewSong. It is
 * stopped before a new season or a new preview, when that song is removed, and on disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Edits the songs of one season. The list shown is the profile's own list for that season, so
/// adding, removing and editing a song changes the profile directly.
/// </summary>
internal sealed class PlaylistControl : UserControl
{
    /// <summary>
    /// Row i of lbSongs is songs[i]; both are rebuilt together.
    /// </summary>
    private List<QueueItem> songs;
    /// <summary>
    /// The song now playing as a preview, or null.
    /// </summary>
    private QueueItem previewSong;
    /// <summary>
    /// Set while a song's values are put into the controls, so their change handlers don't write
    /// them back.
    /// </summary>
    private bool loading;
    private IContainer components;
    private GroupBox groupBox1;
    private ListBox lbSongs;
    private Button btnAdd;
    private Button btnRemove;
    private GroupBox gbSong;
    private Label label1;
    private ComboBox cbFlavor;
    private Label label2;
    private NumericUpDown nudStart;
    private Label label3;
    private TrackBar tbVolume;
    private CheckBox cbEnabled;
    private Button btnPreview;
    private Button btnStop;

    public PlaylistControl()
    {
        this.InitializeComponent();
        this.lbSongs.SelectedIndexChanged += new EventHandler(this.lbSongs_SelectedIndexChanged);
    }

    /// <summary>
    /// Shows the songs of the season; null shows none and disables the control.
    /// </summary>
    public void SetSeason(DateSeries season)
    {
        this.StopPreview();
        // Cleared first, so no row of the previous season indexes the new list.
        this.lbSongs.SelectedIndex = -1;
        this.songs = (season == null) ? null : TextUtil.Config.GetSeasonSongs(season);
        this.groupBox1.Text = (season == null) ? "Songs" : (season.GetName() + " Songs");
        // With no season the whole control is disabled, so no handler can reach the null list.
        base.Enabled = season != null;
        this.RefreshSongs();
    }

    /// <summary>
    /// Refills the flavor choices from the profile's flavors, after flavors were added, removed or
    /// reset.
    /// </summary>
    public void RefreshFlavors()
    {
        this.cbFlavor.BeginUpdate();
        this.cbFlavor.Items.Clear();
        // Entry 0 stands for a song with no flavor, so flavor i is entry i + 1.
        this.cbFlavor.Items.Add("<no flavor>");
        foreach (ForecastSet flavor in TextUtil.Config.Sources)
        {
            this.cbFlavor.Items.Add(flavor.GetTitle());
        }
        this.cbFlavor.EndUpdate();
        this.ShowSong();
    }

    private QueueItem GetSelectedSong()
    {
        if ((this.songs == null) || (this.lbSongs.SelectedIndex < 0))
        {
            return null;
        }
        return this.songs[this.lbSongs.SelectedIndex];
    }

    private void RefreshSongs()
    {
        // Taken before the rows are cleared, because clearing Items resets SelectedIndex to -1;
        // IndexOf below finds the same song at its sorted row.
        QueueItem selected = this.GetSelectedSong();
        this.lbSongs.BeginUpdate();
        this.lbSongs.Items.Clear();
        if (this.songs != null)
        {
            // Sorted by file name, so the rows keep the order of the list.
            this.songs.Sort();
            foreach (QueueItem song in this.songs)
            {
                this.lbSongs.Items.Add(song.GetFileName());
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which runs ShowSong; the call
            // after EndUpdate also covers a null list.
            this.lbSongs.SelectedIndex = this.songs.IndexOf(selected);
        }
        this.lbSongs.EndUpdate();
        this.ShowSong();
    }

    private void ShowSong()
    {
        QueueItem song = this.GetSelectedSong();
        // Remove and the details panel need a selected song, while Add needs only a season.
        this.btnRemove.Enabled = this.gbSong.Enabled = song != null;
        this.btnAdd.Enabled = this.songs != null;
        if (song == null)
        {
            return;
        }
        this.loading = true;
        List<ForecastSet> flavors = TextUtil.Config.Sources;
        // With 3 flavors the box holds 4 entries, and a song using the second flavor gets entry 2.
        // If the box has not been filled to match the flavors, -1 leaves it with no selection.
        this.cbFlavor.SelectedIndex = (this.cbFlavor.Items.Count == flavors.Count + 1) ? (flavors.IndexOf(song.GetFlavor()) + 1) : -1;
        // NumericUpDown and TrackBar throw on values outside their range, so stored values are
        // clamped for display. A volume of 1500 shows as 1000, and the song keeps 1500 until
        // edited.
        this.nudStart.Value = Math.Min(this.nudStart.Maximum, Math.Max(0, song.GetStartPosition()));
        this.tbVolume.Value = Math.Min(this.tbVolume.Maximum, Math.Max(0, song.GetVolume()));
        this.cbEnabled.Checked = song.GetEnabled();
        this.loading = false;
    }

    private void lbSongs_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.ShowSong();
    }

    /// <summary>
    /// Each chosen file becomes a song with no flavor that starts at its beginning. The last one
    /// added is selected.
    /// </summary>
    private void btnAdd_Click(object sender, EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Title = "Add songs";
        dialog.Filter = "Audio files (*.mp3, *.wav, *.wma, *.mid)|*.mp3;*.wav;*.wma;*.mid|All files (*.*)|*.*";
        dialog.Multiselect = true;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            QueueItem song = null;
            foreach (string fileName in dialog.FileNames)
            {
                song = new QueueItem(fileName, null, 0);
                this.songs.Add(song);
            }
            this.RefreshSongs();
            // The list was just sorted, so IndexOf finds the last added song at its new row.
            this.lbSongs.SelectedIndex = this.songs.IndexOf(song);
        }
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
        QueueItem song = this.GetSelectedSong();
        // The preview is stopped only when the removed song is the one playing.
        if (object.ReferenceEquals(song, this.previewSong))
        {
            this.StopPreview();
        }
        this.songs.Remove(song);
        // Without this, GetSelectedSong in RefreshSongs would index the shortened list with the
        // old row, which is out of range when the last row was removed.
        this.lbSongs.SelectedIndex = -1;
        this.RefreshSongs();
    }

    private void cbFlavor_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The > -1 check skips the -1 that comes from clearing the items in RefreshFlavors.
        if (!this.loading && (this.GetSelectedSong() != null) && (this.cbFlavor.SelectedIndex > -1))
        {
            this.GetSelectedSong().SetFlavor((this.cbFlavor.SelectedIndex == 0) ? null : TextUtil.Config.Sources[this.cbFlavor.SelectedIndex - 1]);
        }
    }

    private void nudStart_ValueChanged(object sender, EventArgs e)
    {
        if (!this.loading && (this.GetSelectedSong() != null))
        {
            // Minimum stays 0, Maximum is int.MaxValue and there are no decimal places, so the
            // cast keeps the value exactly.
            this.GetSelectedSong().SetStartPosition((int)this.nudStart.Value);
        }
    }

    private void tbVolume_ValueChanged(object sender, EventArgs e)
    {
        if (!this.loading && (this.GetSelectedSong() != null))
        {
            this.GetSelectedSong().SetVolume(this.tbVolume.Value);
        }
    }

    private void cbEnabled_CheckedChanged(object sender, EventArgs e)
    {
        if (!this.loading && (this.GetSelectedSong() != null))
        {
            this.GetSelectedSong().SetEnabled(this.cbEnabled.Checked);
        }
    }

    /// <summary>
    /// Plays the selected song from its start position at its volume until Stop is pushed.
    /// </summary>
    private void btnPreview_Click(object sender, EventArgs e)
    {
        // Preview is reachable only through gbSong, which ShowSong enables only when a song is
        // selected, so song is not null.
        this.StopPreview();
        QueueItem song = this.GetSelectedSong();
        try
        {
            song.Start();
            // previewSong is set between Start and PlayFromStart. A failure in PlayFromStart is
            // then stopped through ShowPreviewError, while a failure in Start leaves nothing
            // recorded to stop.
            this.previewSong = song;
            song.PlayFromStart();
        }
        catch (MediaException ex)
        {
            this.ShowPreviewError(ex);
        }
        catch (FileNotFoundException ex)
        {
            this.ShowPreviewError(ex);
        }
    }

    private void ShowPreviewError(Exception ex)
    {
        this.StopPreview();
        MessageBox.Show("The song could not be played: " + ex.Message, "Preview", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    private void btnStop_Click(object sender, EventArgs e)
    {
        this.StopPreview();
    }

    private void StopPreview()
    {
        if (this.previewSong != null)
        {
            QueueItem song = this.previewSong;
            // The field is cleared before Stop is called, so it is null even if Stop throws.
            this.previewSong = null;
            song.Stop();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // A running preview is stopped before the child controls are disposed.
            this.StopPreview();
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The control and gbSong start disabled; SetSeason and ShowSong enable them once there is a
    /// season and a selected song.
    /// </summary>
    private void InitializeComponent()
    {
        this.groupBox1 = new GroupBox();
        this.lbSongs = new ListBox();
        this.btnAdd = new Button();
        this.btnRemove = new Button();
        this.gbSong = new GroupBox();
        this.label1 = new Label();
        this.cbFlavor = new ComboBox();
        this.label2 = new Label();
        this.nudStart = new NumericUpDown();
        this.label3 = new Label();
        this.tbVolume = new TrackBar();
        this.cbEnabled = new CheckBox();
        this.btnPreview = new Button();
        this.btnStop = new Button();
        this.groupBox1.SuspendLayout();
        this.gbSong.SuspendLayout();
        ((ISupportInitialize)this.nudStart).BeginInit();
        ((ISupportInitialize)this.tbVolume).BeginInit();
        base.SuspendLayout();

        // lbSongs
        this.lbSongs.FormattingEnabled = true;
        this.lbSongs.Location = new Point(6, 50);
        this.lbSongs.Name = "lbSongs";
        this.lbSongs.Size = new Size(0xb4, 0x86);
        this.lbSongs.TabIndex = 0;

        // btnAdd
        this.btnAdd.Location = new Point(6, 0x15);
        this.btnAdd.Name = "btnAdd";
        this.btnAdd.Size = new Size(0x4b, 0x17);
        this.btnAdd.TabIndex = 1;
        this.btnAdd.Text = "Add...";
        this.btnAdd.UseVisualStyleBackColor = true;
        this.btnAdd.Click += new EventHandler(this.btnAdd_Click);

        // btnRemove
        this.btnRemove.Enabled = false;
        this.btnRemove.Location = new Point(0x57, 0x15);
        this.btnRemove.Name = "btnRemove";
        this.btnRemove.Size = new Size(0x4b, 0x17);
        this.btnRemove.TabIndex = 2;
        this.btnRemove.Text = "Remove";
        this.btnRemove.UseVisualStyleBackColor = true;
        this.btnRemove.Click += new EventHandler(this.btnRemove_Click);

        // groupBox1
        this.groupBox1.Controls.Add(this.lbSongs);
        this.groupBox1.Controls.Add(this.btnAdd);
        this.groupBox1.Controls.Add(this.btnRemove);
        this.groupBox1.Location = new Point(3, 3);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new Size(0xc0, 0xc0);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Songs";

        // label1
        this.label1.AutoSize = true;
        this.label1.Location = new Point(6, 0x18);
        this.label1.Name = "label1";
        this.label1.Size = new Size(0x24, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "Flavor:";

        // cbFlavor
        this.cbFlavor.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbFlavor.FormattingEnabled = true;
        this.cbFlavor.Location = new Point(0x4b, 0x15);
        this.cbFlavor.Name = "cbFlavor";
        this.cbFlavor.Size = new Size(0x8c, 0x15);
        this.cbFlavor.TabIndex = 1;
        this.cbFlavor.SelectedIndexChanged += new EventHandler(this.cbFlavor_SelectedIndexChanged);

        // label2
        this.label2.AutoSize = true;
        this.label2.Location = new Point(6, 0x35);
        this.label2.Name = "label2";
        this.label2.Size = new Size(0x3f, 13);
        this.label2.TabIndex = 2;
        this.label2.Text = "Start (ms):";

        // nudStart
        this.nudStart.Increment = new decimal(1000);
        this.nudStart.Location = new Point(0x4b, 0x33);
        this.nudStart.Maximum = new decimal(int.MaxValue);
        this.nudStart.Name = "nudStart";
        this.nudStart.Size = new Size(0x8c, 20);
        this.nudStart.TabIndex = 3;
        this.nudStart.ValueChanged += new EventHandler(this.nudStart_ValueChanged);

        // label3
        this.label3.AutoSize = true;
        this.label3.Location = new Point(6, 0x55);
        this.label3.Name = "label3";
        this.label3.Size = new Size(0x2d, 13);
        this.label3.TabIndex = 4;
        this.label3.Text = "Volume:";

        // tbVolume
        // The player's volume runs from 0 to 1000.
        this.tbVolume.LargeChange = 100;
        this.tbVolume.Location = new Point(0x4b, 0x4f);
        this.tbVolume.Maximum = 1000;
        this.tbVolume.Name = "tbVolume";
        this.tbVolume.Size = new Size(0x8c, 0x2d);
        this.tbVolume.SmallChange = 10;
        this.tbVolume.TabIndex = 5;
        this.tbVolume.TickFrequency = 100;
        this.tbVolume.ValueChanged += new EventHandler(this.tbVolume_ValueChanged);

        // cbEnabled
        this.cbEnabled.AutoSize = true;
        this.cbEnabled.Location = new Point(9, 0x80);
        this.cbEnabled.Name = "cbEnabled";
        this.cbEnabled.Size = new Size(0x41, 0x11);
        this.cbEnabled.TabIndex = 6;
        this.cbEnabled.Text = "Enabled";
        this.cbEnabled.UseVisualStyleBackColor = true;
        this.cbEnabled.CheckedChanged += new EventHandler(this.cbEnabled_CheckedChanged);

        // btnPreview
        this.btnPreview.Location = new Point(6, 0x9c);
        this.btnPreview.Name = "btnPreview";
        this.btnPreview.Size = new Size(0x4b, 0x17);
        this.btnPreview.TabIndex = 7;
        this.btnPreview.Text = "Preview";
        this.btnPreview.UseVisualStyleBackColor = true;
        this.btnPreview.Click += new EventHandler(this.btnPreview_Click);

        // btnStop
        this.btnStop.Location = new Point(0x57, 0x9c);
        this.btnStop.Name = "btnStop";
        this.btnStop.Size = new Size(0x4b, 0x17);
        this.btnStop.TabIndex = 8;
        this.btnStop.Text = "Stop";
        this.btnStop.UseVisualStyleBackColor = true;
        this.btnStop.Click += new EventHandler(this.btnStop_Click);

        // gbSong
        this.gbSong.Controls.Add(this.label1);
        this.gbSong.Controls.Add(this.cbFlavor);
        this.gbSong.Controls.Add(this.label2);
        this.gbSong.Controls.Add(this.nudStart);
        this.gbSong.Controls.Add(this.label3);
        this.gbSong.Controls.Add(this.tbVolume);
        this.gbSong.Controls.Add(this.cbEnabled);
        this.gbSong.Controls.Add(this.btnPreview);
        this.gbSong.Controls.Add(this.btnStop);
        this.gbSong.Enabled = false;
        this.gbSong.Location = new Point(0xc9, 3);
        this.gbSong.Name = "gbSong";
        this.gbSong.Size = new Size(0xe1, 0xc0);
        this.gbSong.TabIndex = 1;
        this.gbSong.TabStop = false;
        this.gbSong.Text = "Song details";

        // PlaylistControl
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.groupBox1);
        base.Controls.Add(this.gbSong);
        base.Enabled = false;
        base.Name = "PlaylistControl";
        base.Size = new Size(0x1ad, 0xc6);
        this.groupBox1.ResumeLayout(false);
        this.gbSong.ResumeLayout(false);
        this.gbSong.PerformLayout();
        ((ISupportInitialize)this.nudStart).EndInit();
        ((ISupportInitialize)this.tbVolume).EndInit();
        base.ResumeLayout(false);
    }
}
