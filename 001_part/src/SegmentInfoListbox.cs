/*
 * Lets the user choose, for each Local Update screen count, which weather segments of a
 * ForecastSet are included and in what order, and shows the total of their durations. The screen
 * combo's selected index picks one entry from each of the ForecastSet's per-screen lists, so every
 * handler works on the lists for the current screen count. SetSegmentData resets the combo to
 * zero, which leads to RefreshLists refilling both list boxes and passing the current screen's
 * offsets, bounds, flag and Apply state to the attached ISegmentView. Double-clicks move segments
 * between the included and removed lists, and each list box stays aligned with its model list by
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal sealed class SegmentInfoListbox : UserControl
{
    /// <summary>
    /// Wires the event handlers after the controls exist. The up and down buttons share one
    /// handler, which uses the sender to pick the direction.
    /// </summary>
    public SegmentInfoListbox()
    {
        this.InitializeComponent();
        this.btnUp.Click += new EventHandler(this.btnDown_Click);
        this.btnDown.Click += new EventHandler(this.btnDown_Click);
        this.lbItems.SelectedIndexChanged += new EventHandler(this.lbItems_SelectedIndexChanged);
        this.lbItems.DoubleClick += new EventHandler(this.lbItems_DoubleClick);
        this.nudSegment.ValueChanged += new EventHandler(this.nudSegment_ValueChanged);
        this.cbLUScreens.SelectedIndexChanged += new EventHandler(this.cbLUScreens_SelectedIndexChanged);
        this.lbRemovedItems.DoubleClick += new EventHandler(this.lbRemovedItems_DoubleClick);
        this.lbRemovedItems.SelectedIndexChanged += new EventHandler(this.lbRemovedItems_SelectedIndexChanged);
    }

    /// <summary>
    /// Enables Copy only for segments other than Local Update while the total stays at or under 50.
    /// Enables Delete only when at least two segments share the selected name across both lists.
    /// For example, one copy removed and one included gives 2, so at least one remains after a
    /// delete.
    /// </summary>
    private void lbRemovedItems_SelectedIndexChanged(object sender, EventArgs e)
    {
        int selectedIndex = this.lbRemovedItems.SelectedIndex;
        if (selectedIndex > -1)
        {
            WeatherProduct selected = this.GetRemovedSegments()[selectedIndex];
            this.btnCopy.Enabled = !selected.GetName().Equals("Local Update") && !(this.GetTotalSegmentCount() > 50);
            int num2 = this.GetRemovedSegments().FindAll(c => c.GetName().Equals(selected.GetName())).Count + this.GetIncludedSegments().FindAll(c => c.GetName().Equals(selected.GetName())).Count;
            this.btnDelete.Enabled = num2 > 1;
        }
        else
        {
            Button btnCopy = this.btnCopy;
            this.btnDelete.Enabled = false;
            btnCopy.Enabled = false;
        }
    }

    /// <summary>
    /// Writes the spinner value back to the selected included segment as its duration, then
    /// recomputes the total.
    /// </summary>
    private void nudSegment_ValueChanged(object sender, EventArgs e)
    {
        this.GetIncludedSegments()[this.lbItems.SelectedIndex].SetDistance((double)this.nudSegment.Value);
        this.UpdateTotalDuration();
    }

    /// <summary>
    /// Each screen count has its own lists, so switching the count rebuilds everything shown.
    /// </summary>
    private void cbLUScreens_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.RefreshLists();
    }

    private int GetTotalSegmentCount()
    {
        return (this.GetRemovedSegments().Count + this.GetIncludedSegments().Count);
    }

    /// <summary>
    /// Clearing and refilling the list boxes drops their selection, so all selection-dependent
    /// buttons are disabled first. A null ForecastSet only empties the boxes.
    /// </summary>
    private void RefreshLists()
    {
        Button btnDown = this.btnDown;
        Button btnUp = this.btnUp;
        Button btnCopy = this.btnCopy;
        this.btnDelete.Enabled = false;
        btnCopy.Enabled = false;
        btnUp.Enabled = false;
        btnDown.Enabled = false;
        if (this.segmentData != null)
        {
            this.FillListBox<WeatherProduct>(this.lbItems, this.GetIncludedSegments());
            this.FillListBox<WeatherProduct>(this.lbRemovedItems, this.GetRemovedSegments());
            if (this.view != null)
            {
                this.view.SetSelectedSegment(null);
                this.view.SetEndOffsets(this.GetScreenLowerLimits());
                this.view.SetStartOffsets(this.GetScreenLowerBounds());
                this.view.SetLowerBounds(this.GetScreenUpperLimits());
                this.view.SetUpperBounds(this.GetScreenUpperBounds());
                this.view.SetLocalUpdateEnabled(this.IsLocalUpdateEnabled());
                this.UpdateApplyEnabled();
            }
            this.nudSegment.Enabled = this.lbItems.SelectedIndex > -1;
            this.UpdateTotalDuration();
        }
        else
        {
            this.lbItems.Items.Clear();
            this.lbRemovedItems.Items.Clear();
        }
    }

    /// <summary>
    /// Apply needs Local Radar included, plus either more than three included segments, or more
    /// than two when Local Update is absent or the screen count is nonzero. Radar must also sit at
    /// position 2 or later. For example, [A, B, Local Radar] with no Local Update gives a count of
    /// 3 and radar at index 2, so Apply is enabled. Because flag3 requires more than two items, the
    /// short-circuit keeps indexes 0 and 1 in range.
    /// </summary>
    private void UpdateApplyEnabled()
    {
        bool flag = (this.GetIncludedSegments().Exists((Predicate<WeatherProduct>)(c => c.GetName().Equals("Local Radar"))));
        bool flag2 = (this.GetIncludedSegments().Exists((Predicate<WeatherProduct>)(c => c.GetName().Equals("Local Update"))));
        bool flag3 = (flag && ((this.GetIncludedSegments().Count > 3) || ((!flag2 || this.GetScreenCount() != 0) && this.GetIncludedSegments().Count > 2)));
        flag = (flag3 && !this.GetIncludedSegments()[0].GetName().Equals("Local Radar")) && !this.GetIncludedSegments()[1].GetName().Equals("Local Radar");
        if (this.view != null)
        {
            this.view.SetApplyEnabled(flag);
        }
    }

    /// <summary>
    /// The combo holds "0" to "3" in order, so the selected index equals the chosen screen count
    /// and also serves as the index into each per-screen list.
    /// </summary>
    private int GetScreenCount()
    {
        return this.cbLUScreens.SelectedIndex;
    }

    private List<double> GetScreenUpperLimits()
    {
        return this.segmentData.GetUpperLimits()[this.GetScreenCount()];
    }

    private List<double> GetScreenLowerBounds()
    {
        return this.segmentData.GetLowerBounds()[this.GetScreenCount()];
    }

    private List<double> GetScreenLowerLimits()
    {
        return this.segmentData.GetLowerLimits()[this.GetScreenCount()];
    }

    private List<double> GetScreenUpperBounds()
    {
        return this.segmentData.GetUpperBounds()[this.GetScreenCount()];
    }

    private List<WeatherProduct> GetIncludedSegments()
    {
        return this.segmentData.GetPrimaryPages()[this.GetScreenCount()];
    }

    private List<WeatherProduct> GetRemovedSegments()
    {
        return this.segmentData.GetSecondaryPages()[this.GetScreenCount()];
    }

    /// <summary>
    /// Reads the current screen's entry in the ForecastSet flag list. The setter below writes the
    /// same entry.
    /// </summary>
    public bool IsLocalUpdateEnabled()
    {
        return this.segmentData.GetFlags()[this.GetScreenCount()];
    }

    public void SetLocalUpdateEnabled(bool enabled)
    {
        this.segmentData.GetFlags()[this.GetScreenCount()] = enabled;
    }

    /// <summary>
    /// Moves the double-clicked segment to the removed list. The last remaining included segment is
    /// never moved, and Local Update can be moved only while zero screens are selected. The model
    /// list and the list box are edited at the same index to keep them aligned.
    /// </summary>
    private void lbItems_DoubleClick(object sender, EventArgs e)
    {
        if (this.lbItems.SelectedIndex > -1)
        {
            int selectedIndex = this.lbItems.SelectedIndex;
            WeatherProduct item = this.GetIncludedSegments()[selectedIndex];
            bool flag = IsLocalUpdate(item);
            if (this.GetIncludedSegments().Count > 1)
            {
                bool flag2 = flag && (this.cbLUScreens.SelectedIndex == 0);
                if (!flag || flag2)
                {
                    this.lbItems.Items.RemoveAt(selectedIndex);
                    this.GetIncludedSegments().RemoveAt(selectedIndex);
                    this.GetRemovedSegments().Add(item);
                    this.lbRemovedItems.Items.Add(item);
                    // Removing Local Update disables the screen-count group. Any other removal
                    // leaves the group as it was.
                    this.gbLUSegments.Enabled = !flag && this.gbLUSegments.Enabled;
                    if (this.view != null)
                    {
                        this.view.SetSelectedSegment(null);
                    }
                    this.UpdateTotalDuration();
                }
            }
            // Runs even when nothing moved, so the Apply state always matches the list.
            this.UpdateApplyEnabled();
        }
    }

    private static bool IsLocalUpdate(WeatherProduct product)
    {
        return product.GetName().Equals("Local Update");
    }

    public void SetView(ISegmentView view)
    {
        this.view = view;
    }

    public ForecastSet GetSegmentData()
    {
        return this.segmentData;
    }

    /// <summary>
    /// Replacing the data always resets the view to screen count zero through ResetScreenSelection.
    /// </summary>
    public void SetSegmentData(ForecastSet segmentData)
    {
        this.segmentData = segmentData;
        this.ResetScreenSelection();
    }

    /// <summary>
    /// Up needs an item above the selection and Down needs one below it. Setting the spinner's
    /// value triggers nudSegment_ValueChanged, which writes the same duration back to the segment.
    /// </summary>
    private void lbItems_SelectedIndexChanged(object sender, EventArgs e)
    {
        bool flag;
        WeatherProduct selected = null;
        flag = this.lbItems.SelectedIndex > -1;
        this.btnUp.Enabled = this.lbItems.SelectedIndex > 0;
        this.btnDown.Enabled = flag && (this.lbItems.SelectedIndex < (this.lbItems.Items.Count - 1));
        if (flag)
        {
            selected = this.GetIncludedSegments()[this.lbItems.SelectedIndex];
            this.nudSegment.Value = (decimal)selected.GetDistance();
            // With zero screens, a selected Local Update segment is shown to the view as no
            // selection.
            if (this.view != null && IsLocalUpdate(selected) && (this.GetScreenCount() <= 0))
            {
                this.view.SetSelectedSegment(null);
            }
            else if (this.view != null)
            {
                this.view.SetSelectedSegment(selected);
            }
        }
        else if (this.view != null)
        {
            this.view.SetSelectedSegment(null);
        }
        // The spinner stays disabled for Travel Cities Forecast and for Local Update at zero
        // screens. When nothing is selected, flag is false and the short-circuit stops selected
        // from being dereferenced.
        this.nudSegment.Enabled = ((flag && (!selected.GetName().Equals("Travel Cities Forecast"))) && (!IsLocalUpdate(selected) || (this.cbLUScreens.SelectedIndex != 0)));
    }

    /// <summary>
    /// Handles both arrow buttons: btnUp moves the item by -1 and any other sender by +1.
    /// </summary>
    private void btnDown_Click(object sender, EventArgs e)
    {
        this.MoveSelectedSegment((sender != this.btnUp ? 1 : -1));
        this.UpdateApplyEnabled();
    }

    /// <summary>
    /// BeginUpdate and EndUpdate suppress repainting while the box is cleared and refilled.
    /// </summary>
    private void FillListBox<T>(ListBox listBox, List<T> items)
    {
        listBox.BeginUpdate();
        listBox.Items.Clear();
        foreach (T local in items)
        {
            listBox.Items.Add(local);
        }
        listBox.EndUpdate();
    }

    /// <summary>
    /// Setting the combo to 0 raises SelectedIndexChanged, which calls RefreshLists. When it is
    /// already 0 no event fires, so RefreshLists is called directly. The group is enabled only when
    /// screen zero's included list contains Local Update.
    /// </summary>
    private void ResetScreenSelection()
    {
        if (this.cbLUScreens.SelectedIndex != 0)
        {
            this.cbLUScreens.SelectedIndex = 0;
        }
        else
        {
            this.RefreshLists();
        }
        this.gbLUSegments.Enabled = (this.segmentData != null) && this.segmentData.GetPrimaryPages()[0].Exists((Predicate<WeatherProduct>)(c => IsLocalUpdate(c)));
    }

    /// <summary>
    /// Local Update counts once per screen, so the others add their own duration and Local Update
    /// adds its duration times the screen count. For example, 10 s plus an 8 s Local Update at 2
    /// screens gives 10 + 16 = 26 s. At zero screens, Local Update adds nothing.
    /// </summary>
    private void UpdateTotalDuration()
    {
        double seconds = 0.0;

        this.GetIncludedSegments().ForEach(delegate(WeatherProduct c)
        {
            seconds += IsLocalUpdate(c) ? (this.GetScreenCount() * c.GetDistance()) : c.GetDistance();
        });
        this.lblDuration.Text = "Total Duration: " + TextUtil.FormatDuration(TimeSpan.FromSeconds(seconds));
    }

    /// <summary>
    /// Restores the double-clicked segment to the end of the included list. Restoring Local Update
    /// re-enables the screen-count group.
    /// </summary>
    private void lbRemovedItems_DoubleClick(object sender, EventArgs e)
    {
        if (this.lbRemovedItems.SelectedIndex > -1)
        {
            int selectedIndex = this.lbRemovedItems.SelectedIndex;
            WeatherProduct item = this.GetRemovedSegments()[selectedIndex];
            bool flag = IsLocalUpdate(item);
            this.gbLUSegments.Enabled = flag || this.gbLUSegments.Enabled;
            this.GetRemovedSegments().RemoveAt(selectedIndex);
            this.lbRemovedItems.Items.RemoveAt(selectedIndex);
            this.GetIncludedSegments().Add(item);
            this.lbItems.Items.Add(item);
            this.UpdateTotalDuration();
            this.UpdateApplyEnabled();
        }
    }

    /// <summary>
    /// Swaps the selected segment with its neighbour in both the model list and the list box. The
    /// button states from lbItems_SelectedIndexChanged guarantee that the neighbour exists. Setting
    /// SelectedIndex re-runs that handler so the arrows follow the moved item.
    /// </summary>
    private void MoveSelectedSegment(int offset)
    {
        int selectedIndex = this.lbItems.SelectedIndex;
        this.lbItems.BeginUpdate();
        WeatherProduct local = this.GetIncludedSegments()[selectedIndex];
        this.GetIncludedSegments()[selectedIndex] = this.GetIncludedSegments()[selectedIndex + offset];
        this.GetIncludedSegments()[selectedIndex + offset] = local;
        this.lbItems.Items[selectedIndex] = this.GetIncludedSegments()[selectedIndex];
        this.lbItems.Items[selectedIndex + offset] = local;
        this.lbItems.SelectedIndex = selectedIndex + offset;
        this.lbItems.EndUpdate();
    }

    /// <summary>
    /// Inserts a duplicate at the selected index, placing it just before the original, and disables
    /// Copy once the total passes 50.
    /// </summary>
    private void btnCopy_Click(object sender, EventArgs e)
    {
        int selectedIndex = this.lbRemovedItems.SelectedIndex;
        this.GetRemovedSegments().Insert(selectedIndex, this.GetRemovedSegments()[selectedIndex].Duplicate());
        this.lbRemovedItems.Items.Insert(selectedIndex, this.GetRemovedSegments()[selectedIndex].GetName());
        this.btnCopy.Enabled = this.GetTotalSegmentCount() <= 50;
    }

    /// <summary>
    /// Removes the selected segment from both the model list and the list box at the same index.
    /// </summary>
    private void btnDelete_Click(object sender, EventArgs e)
    {
        int selectedIndex = this.lbRemovedItems.SelectedIndex;
        this.GetRemovedSegments().RemoveAt(selectedIndex);
        this.lbRemovedItems.Items.RemoveAt(selectedIndex);
    }

    #region Fields
    
    private IContainer components;

    private Label label5;
    private NumericUpDown nudSegment;
    private Label label4;
    private Label lblDuration;
    private ListBox lbRemovedItems;
    private ListBox lbItems;
    private Button btnUp;
    private Button btnDown;

    private Label label3;
    private Label label2;
    private Label label10;
    private ComboBox cbLUScreens;
    private GroupBox gbLUSegments;
    private Label label1;

    private Button btnCopy;
    private Button btnDelete;
    /// <summary>
    /// Holds the per-screen lists. When it is null, RefreshLists shows empty boxes.
    /// </summary>
    private ForecastSet segmentData;
    /// <summary>
    /// Optional receiver of selection, offset and Apply updates. Every use checks it for null.
    /// </summary>
    private ISegmentView view;

    #endregion

    #region Generated Code

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the child controls. The screen combo gets the items "0" to "3", and the screen-count
    /// group starts disabled. Copy and Delete get their Click handlers here, while the other
    /// handlers are wired in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager manager = new ComponentResourceManager(typeof(SegmentInfoListbox));
        this.label5 = new Label();
        this.nudSegment = new NumericUpDown();
        this.label4 = new Label();
        this.lblDuration = new Label();
        this.lbRemovedItems = new ListBox();
        this.lbItems = new ListBox();
        this.label3 = new Label();
        this.label2 = new Label();
        this.label10 = new Label();
        this.cbLUScreens = new ComboBox();
        this.gbLUSegments = new GroupBox();
        this.label1 = new Label();
        this.btnCopy = new Button();
        this.btnDelete = new Button();
        this.btnUp = new Button();
        this.btnDown = new Button();
        ((ISupportInitialize)this.nudSegment).BeginInit();
        this.gbLUSegments.SuspendLayout();
        base.SuspendLayout();
        this.label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.label5.AutoSize = true;
        this.label5.Location = new Point(0x17e, 0xf4);
        this.label5.Name = "label5";
        this.label5.Size = new Size(0x18, 13);
        this.label5.TabIndex = 11;
        this.label5.Text = "sec";
        this.nudSegment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.nudSegment.DecimalPlaces = 2;
        int[] bits = new int[4];
        bits[0] = 0x19;
        bits[3] = 0x20000;
        this.nudSegment.Increment = new decimal(bits);
        this.nudSegment.Location = new Point(320, 0xf2);
        int[] numArray2 = new int[4];
        numArray2[0] = 0x3e7;
        this.nudSegment.Maximum = new decimal(numArray2);
        int[] numArray3 = new int[4];
        numArray3[0] = 1;
        this.nudSegment.Minimum = new decimal(numArray3);
        this.nudSegment.Name = "nudSegment";
        this.nudSegment.Size = new Size(0x3a, 20);
        this.nudSegment.TabIndex = 12;
        this.nudSegment.TextAlign = HorizontalAlignment.Right;
        int[] numArray4 = new int[4];
        numArray4[0] = 10;
        this.nudSegment.Value = new decimal(numArray4);
        this.label4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.label4.AutoSize = true;
        this.label4.Location = new Point(0xe3, 0xf4);
        this.label4.Name = "label4";
        this.label4.Size = new Size(0x5f, 13);
        this.label4.TabIndex = 10;
        this.label4.Text = "Segment Duration:";
        this.lblDuration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lblDuration.Location = new Point(0xe3, 140);
        this.lblDuration.Name = "lblDuration";
        this.lblDuration.Size = new Size(0x108, 0x17);
        this.lblDuration.TabIndex = 13;
        this.lblDuration.Text = "Total duration:";
        this.lbRemovedItems.ForeColor = Color.Maroon;
        this.lbRemovedItems.FormattingEnabled = true;
        this.lbRemovedItems.Location = new Point(3, 0x90);
        this.lbRemovedItems.Name = "lbRemovedItems";
        this.lbRemovedItems.Size = new Size(0xcc, 95);
        this.lbRemovedItems.TabIndex = 14;
        this.lbItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.lbItems.ForeColor = Color.Green;
        this.lbItems.FormattingEnabled = true;
        this.lbItems.Location = new Point(230, 0x9d);
        this.lbItems.Name = "lbItems";
        this.lbItems.Size = new Size(0xcb, 0x52);
        this.lbItems.TabIndex = 15;
        this.label3.AutoSize = true;
        this.label3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label3.ForeColor = Color.Maroon;
        this.label3.Location = new Point(0, 0x7d);
        this.label3.Name = "label3";
        this.label3.Size = new Size(0x77, 13);
        this.label3.TabIndex = 0x13;
        this.label3.Text = "Removed Segments";
        this.label2.AutoSize = true;
        this.label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label2.ForeColor = Color.Green;
        this.label2.Location = new Point(0xe3, 0x7d);
        this.label2.Name = "label2";
        this.label2.Size = new Size(0x73, 13);
        this.label2.TabIndex = 0x12;
        this.label2.Text = "Included Segments";
        this.label10.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.label10.AutoSize = true;
        this.label10.Location = new Point(0x9f, 0x52);
        this.label10.Name = "label10";
        this.label10.Size = new Size(0x58, 13);
        this.label10.TabIndex = 0x15;
        this.label10.Text = "# of LU Screens:";
        this.cbLUScreens.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.cbLUScreens.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbLUScreens.FormattingEnabled = true;
        object[] items = new object[] { "0", "1", "2", "3" };
        this.cbLUScreens.Items.AddRange(items);
        this.cbLUScreens.Location = new Point(0xf4, 0x4f);
        this.cbLUScreens.Name = "cbLUScreens";
        this.cbLUScreens.Size = new Size(0x41, 0x15);
        this.cbLUScreens.TabIndex = 20;
        this.gbLUSegments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.gbLUSegments.Controls.Add(this.cbLUScreens);
        this.gbLUSegments.Controls.Add(this.label10);
        this.gbLUSegments.Controls.Add(this.label1);
        this.gbLUSegments.Enabled = false;
        this.gbLUSegments.Location = new Point(3, 3);
        this.gbLUSegments.Name = "gbLUSegments";
        this.gbLUSegments.Size = new Size(0x1d5, 0x6d);
        this.gbLUSegments.TabIndex = 0x16;
        this.gbLUSegments.TabStop = false;
        this.gbLUSegments.Text = "Segment ordering for Local Update inclusion";
        this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.label1.Location = new Point(6, 0x10);
        this.label1.Name = "label1";
        this.label1.Size = new Size(0x1c9, 0x3c);
        this.label1.TabIndex = 0x16;
        this.label1.Text = manager.GetString("label1.Text");
        this.btnCopy.Enabled = false;
        this.btnCopy.Image = Resources2.GetPlusCircleImage();
        this.btnCopy.Location = new Point(0x3d, 0xf3);
        this.btnCopy.Name = "btnCopy";
        this.btnCopy.Size = new Size(0x17, 0x17);
        this.btnCopy.TabIndex = 0x17;
        this.btnCopy.UseVisualStyleBackColor = true;
        this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
        this.btnDelete.Enabled = false;
        this.btnDelete.Image = Resources2.GetCrossCircleImage();
        this.btnDelete.Location = new Point(0x72, 0xf3);
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.Size = new Size(0x17, 0x17);
        this.btnDelete.TabIndex = 0x17;
        this.btnDelete.UseVisualStyleBackColor = true;
        this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
        this.btnUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.btnUp.Enabled = false;
        this.btnUp.Image = Resources2.GetNavigation090Image();
        this.btnUp.Location = new Point(0x1b7, 0x9d);
        this.btnUp.Name = "btnUp";
        this.btnUp.Size = new Size(0x21, 0x24);
        this.btnUp.TabIndex = 0x10;
        this.btnUp.UseVisualStyleBackColor = true;
        this.btnDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnDown.Enabled = false;
        this.btnDown.Image = Resources2.GetNavigation270Image();
        this.btnDown.Location = new Point(0x1b7, 0xcb);
        this.btnDown.Name = "btnDown";
        this.btnDown.Size = new Size(0x21, 0x24);
        this.btnDown.TabIndex = 0x11;
        this.btnDown.UseVisualStyleBackColor = true;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.btnDelete);
        base.Controls.Add(this.btnCopy);
        base.Controls.Add(this.gbLUSegments);
        base.Controls.Add(this.label3);
        base.Controls.Add(this.label2);
        base.Controls.Add(this.lbItems);
        base.Controls.Add(this.btnUp);
        base.Controls.Add(this.btnDown);
        base.Controls.Add(this.lbRemovedItems);
        base.Controls.Add(this.lblDuration);
        base.Controls.Add(this.label5);
        base.Controls.Add(this.nudSegment);
        base.Controls.Add(this.label4);
        this.MinimumSize = new Size(0xc7, 0x90);
        base.Name = "SegmentInfoListbox";
        base.Size = new Size(0x1db, 0x10a);
        ((ISupportInitialize)this.nudSegment).EndInit();
        this.gbLUSegments.ResumeLayout(false);
        this.gbLUSegments.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    #endregion
}
