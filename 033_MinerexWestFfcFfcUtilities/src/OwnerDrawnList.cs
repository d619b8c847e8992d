#region

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    #region

    #endregion

    /// <summary>
    ///     The class implements a list of items which the client knows and which
    ///     can be selected one at a time. There is a currently selected item and
    ///     unit (reported by <see cref="SelectedItem" /> and <see cref="SelectedUnit" />,
    ///     which can be changed through the setter properties). It's up
    ///     to the derriving class to render the items (reference
    ///     to them is kept in a list).
    /// </summary>
    public class OwnerDrawnList : Control
    {
        /// <summary>
        /// Width of the vertical scroll bar and height of the horizontal one, captured once in the
        /// constructor and reserved in every layout calculation whether or not the bars are shown.
        /// </summary>
        private int myScrollWidthV;
        private int myScrollWidthH;
        private Bitmap myOffScreen;

        private VScrollBar myVs; //used to scroll current drawing
        private HScrollBar myHs; //used to scroll current drawing
        /// <summary>
        /// The list is held by reference, not copied, so items the caller adds or removes show up
        /// after the next InitDrawing and Refresh.
        /// </summary>
        private ArrayList myItems; //maintained by the derriving class

        /// <summary>
        /// Stays -1 until a derived class sets it; InitDrawing compares it against the horizontal
        /// draw count to decide whether the horizontal bar is needed.
        /// </summary>
        private int myMaxNoUnits = -1; //for instance, text width in pixels
        /// <summary>
        /// ItemHeight and UnitWidth must be set to positive values before the control is resized or
        /// clicked, because InitDrawing and OnMouseDown divide by them.
        /// </summary>
        private int myItemHeight = -1; //*not* including spacing after each item
        private int myUnitWidth = -1;
        /// <summary>
        /// -1 means nothing is selected yet; Init resets both the item and the unit to 0.
        /// </summary>
        private int mySelectedItem = -1;
        private int mySelectedUnit = -1;
        private Size myClientSize; //bordered-cut dimensions
        private Point _locAvailable; //top left of the drawing-available region

        public event EventHandler SelectedIndexChanged;

        #region Drawing dimensions.

        /// <summary>
        ///     Width of the border around the drawing area.
        /// </summary>
        private int _nBorderWidth = 1;

        /// <summary>
        ///     Number of units that can be drawn horizontally in the
        ///     available client area.
        /// </summary>
        private int _nDrawCountH = -1;

        /// <summary>
        ///     Number of items that can be drawn vertically in the
        ///     available client area.
        /// </summary>
        private int _nDrawCountV = -1;

        #endregion

        #region OPTIONAL METHODS AN METHODS USED EXTERNALLY

        /// <summary>
        ///     Constructor initializes the list of items that derived classes will populate.
        /// </summary>
        /// <param name="theItems">List of items, each contains it's, item,
        ///     detail data where applicable</param>
        public OwnerDrawnList(ArrayList theItems)
        {
            myItems = theItems;

            myVs = new VScrollBar();
            myVs.Visible = false;
            myVs.SmallChange = 1;
            // Both bars only trigger a repaint; the derived painting code reads their values
            // through StartItemIdx and StartUnitIdx.
            myVs.ValueChanged +=
                ScrollValueChanged;
            myHs = new HScrollBar();
            myHs.Visible = false;
            myHs.SmallChange = 1;
            myHs.ValueChanged += ScrollValueChanged;
            Controls.Add(myVs);
            Controls.Add(myHs);
            // Read before the bars are laid out, so these are the default system sizes of the
            // scroll bars.
            myScrollWidthV = myVs.Width;
            myScrollWidthH = myHs.Height;
        }

        /// <summary>Read-only access to the current items in the list.</summary>
        public ArrayList Items
        {
            get { return myItems; }
        }

        /// <summary>
        ///     Off-screen bitmap with the dimensions of the area available
        ///     for drawing, recreated by <see cref="InitDrawing" />.
        /// </summary>
        protected Bitmap OffScreen
        {
            get { return myOffScreen; }
        }

        /// <summary>
        ///     Read-only access to vertical scroll bar. To be used only
        ///     by derrived classes needing
        ///     customized control over the vertical scrollbar.
        /// </summary>
        protected VScrollBar VScrollBar
        {
            get { return myVs; }
        }

        /// <summary>
        ///     Read-only access to horizontal scroll bar. To be used only
        ///     by derrived classes.
        /// </summary>
        protected HScrollBar HScrollBar
        {
            get { return myHs; }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The layout must be recomputed before the repaint, since the off-screen bitmap and
            // the draw counts depend on the new size.
            InitDrawing();
            Refresh();
            base.OnResize(e);
        }

        /// <summary>
        ///     Select a new item in the list (with its sub-unit; the units can be
        ///     characters for a text area, days for a calendar, etc., as long as
        ///     each item can be thought of as a series of these).
        /// </summary>
        public virtual bool SetSelected(int theItemNo, int theUnitNo, bool theRunEvent)
        {
            Logger.Write(LogLevel.Verbose,
                         "Change selection from {0}/{1} to {2}/{3}{4}", mySelectedItem, mySelectedUnit,
                         theItemNo, theUnitNo, theRunEvent ? " running event" : "");

            // Clamping happens before the change test, so a request outside the range that lands
            // on the current selection returns false and raises no event.
            theItemNo = CorrectItemNo(theItemNo);
            // The unit is always clamped against the units of the corrected item, so moving to a
            // shorter item pulls the unit back to that item's last unit.
            theUnitNo = theItemNo >= 0 ? CorrectUnitNo(theItemNo, theUnitNo) : -1;
            // A negative corrected item only happens with an empty list; in that case only a unit
            // change can count as a change.
            if ((theItemNo >= 0 && theItemNo != mySelectedItem) ||
                (mySelectedUnit >= 0 && mySelectedUnit != theUnitNo))
            {
                if (theItemNo >= 0)
                {
                    mySelectedItem = theItemNo;
                }
                if (theUnitNo >= 0)
                {
                    mySelectedUnit = theUnitNo;
                }
                // Scrolls so the new selection is in view before the repaint, so the repaint
                // already shows the new scroll position.
                AdjustScrollbarValues(theItemNo, theUnitNo);
                Refresh();
                if (theRunEvent)
                {
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
                return true;
            }
            return false;
        }

        /// <summary>Get or set the Selected Item in this list.</summary>
        public int SelectedItem
        {
            get { return mySelectedItem; }
            set { SetSelected(value, mySelectedUnit, true); }
        }

        public int SelectedUnit
        {
            get { return mySelectedUnit; }
            set { SetSelected(mySelectedItem, value, true); }
        }

        /// <summary>
        ///     Called when the user scrolled through the control.
        /// </summary>
        protected virtual void ScrollValueChanged(object o, EventArgs e)
        {
            Refresh();
        }

        #endregion

        /// <summary>Override: Allow some keys to propagate through to KeyDown.</summary>
        protected override bool IsInputKey(Keys theKey)
        {
            return
                theKey == Keys.Down || theKey == Keys.Up || theKey == Keys.Right
                || theKey == Keys.Left || theKey == Keys.Prior || theKey == Keys.Next
                || theKey == Keys.Home || theKey == Keys.End;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Logger.Write(LogLevel.Always, "Mouse Whell {0}", e.Delta);
            if (e.Delta != 0)
            {
                // One wheel notch is reported as a delta of 120, so each notch moves the selection
                // by one item; rolling forward gives a positive delta and moves toward item 0.
                SelectedItem = mySelectedItem - e.Delta/120;
            }
            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Logger.Write(LogLevel.Always, "Mouse Down {0}/{1}", e.X, e.Y);
            Select();
            // Converts the click position into an item and a unit relative to the top-left of the
            // drawing area, then adds the current scroll offsets; out-of-range results are clamped
            // by SetSelected.
            SetSelected(StartItemIdx + (e.Y - _locAvailable.Y)/myItemHeight,
                        StartUnitIdx + (e.X - _locAvailable.X)/myUnitWidth, true);
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Logger.Write(LogLevel.Debug, "Pressed {0}", e.KeyCode);
            switch (e.KeyCode)
            {
                    #region

                case Keys.Next:
                    // Page Down and Page Up move by one screenful, as computed by InitDrawing; the
                    // result is clamped to the list bounds.
                    SelectedItem = mySelectedItem + _nDrawCountV;
                    break;
                case Keys.Prior:
                    SelectedItem = mySelectedItem - _nDrawCountV;
                    break;
                case Keys.Up:
                    SelectedItem = mySelectedItem - 1;
                    break;
                case Keys.Down:
                    SelectedItem = mySelectedItem + 1;
                    break;
                case Keys.Right:
                    SelectedUnit = mySelectedUnit + 1;
                    break;
                case Keys.Left:
                    SelectedUnit = mySelectedUnit - 1;
                    break;
                case Keys.Home:
                    Logger.Write(LogLevel.Verbose, "pressed home key with {0}", e.Modifiers);
                    // Only Shift alone jumps to the first or last item; Home or End with no
                    // modifier, or with any other modifier combination, moves to the first or last
                    // unit of the current item.
                    if (e.Modifiers == Keys.Shift)
                    {
                        SelectedItem = 0;
                    }
                    else
                    {
                        SelectedUnit = 0;
                    }
                    break;
                case Keys.End:
                    Logger.Write(LogLevel.Verbose, "pressed end key with {0}", e.Modifiers);
                    if (e.Modifiers == Keys.Shift)
                    {
                        SelectedItem = myItems.Count - 1;
                    }
                    else
                    {
                        SelectedUnit = MaxNoItemUnits(SelectedItem) - 1;
                    }
                    break;

                    #endregion
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Clamps the index to [0, Count - 1] and then skips items that have zero units, so the
        /// selection never lands on an empty item.
        /// </summary>
        private int CorrectItemNo(int theItemNo)
        {
            if (myItems.Count == 0)
            {
                return -1;
            }
            if (theItemNo >= myItems.Count)
            {
                theItemNo = myItems.Count - 1;
            }
            else if (theItemNo < 0)
            {
                theItemNo = 0;
            }

            if (theItemNo == mySelectedItem)
            {
                return theItemNo;
            }
            // First searches back from the target toward the current selection; if no item there
            // has units, it searches from the target outward to the end of the list in the
            // direction of travel.
            bool bIsUp = (theItemNo > mySelectedItem);
            int iInitialLimit = bIsUp ? Items.Count : -1;
            int iStep = bIsUp ? 1 : -1;
            // Example: selection at 2, target 5, with items 3 to 5 empty; this loop checks 5, 4
            // and 3 and finds nothing, so the next loop checks 5 and beyond.
            for (int i = theItemNo; i != mySelectedItem; i -= iStep)
            {
                if (MaxNoItemUnits(i) != 0)
                {
                    return i;
                }
            }
            for (int i = theItemNo; i != iInitialLimit; i += iStep)
            {
                if (MaxNoItemUnits(i) != 0)
                {
                    return i;
                }
            }
            // If no item has units, the selection stays where it is.
            return mySelectedItem;
        }

        private int CorrectUnitNo(int theItemNo, int theUnitNo)
        {
            // If the item has zero units, clamping gives -1; SetSelected then keeps the previous
            // unit.
            int iNoItemUnits = MaxNoItemUnits(theItemNo);
            if (theUnitNo >= iNoItemUnits)
            {
                theUnitNo = iNoItemUnits - 1;
            }
            else if (theUnitNo < 0)
            {
                theUnitNo = 0;
            }
            return theUnitNo;
        }

        /// <summary>Number of units of the given item; may be redefined by derriving class.</summary>
        protected virtual int MaxNoItemUnits(int theItemNo)
        {
            // The default assumes every item is a string and counts its characters as units;
            // derived classes storing other item types must override this.
            return ((string) Items[theItemNo]).Length;
        }

        #region Property setters/getters.

        protected int BorderWidth
        {
            get { return _nBorderWidth; }
            set
            {
                _nBorderWidth = value;
                InitDrawing();
            }
        }

        protected virtual int ItemHeight
        {
            get { return myItemHeight; }
            set { myItemHeight = value; }
        }

        protected virtual int MaxNoUnits
        {
            get { return myMaxNoUnits; }
            set { myMaxNoUnits = value; }
        }

        protected virtual int UnitWidth
        {
            get { return myUnitWidth; }
            set { myUnitWidth = value; }
        }

        #endregion

        /// <summary>
        ///     Cut off client size (0, 0, Size - some areas, especially if
        ///     the scroll bars are shown.
        /// </summary>
        public Size ClientSizeAvail
        {
            get { return myClientSize; }
        }

        /// <summary>
        ///     Cut off client size (0, 0, Size - some areas, especially if
        ///     the scroll bars are shown.
        /// </summary>
        public Rectangle ClientRectAvail
        {
            get { return new Rectangle(new Point(0, 0), ClientSizeAvail); }
        }

        protected int DrawCountV
        {
            get { return _nDrawCountV; }
        }

        protected int DrawCountH
        {
            get { return _nDrawCountH; }
        }

        public Point ClientLocationAvail
        {
            get { return _locAvailable; }
        }

        /// <summary>
        ///     Update Client-rect-related member variables. myClientSize is the
        ///     rect available for drawing, possible after resizing and showing/hiding
        ///     the scroll bars.
        /// </summary>
        public void InitDrawing()
        {
            int
                nBorderWidth = _nBorderWidth,
                nClientWidth,
                iTop,
                iClientHeight;
            bool bHorizSBVis, bVertSBVis;

            #region Calc^ Client width, vertical location for top border.

            // The border is taken off both sides; one extra pixel is taken off the height and is
            // matched by the +1 in the top offset.
            nClientWidth = ClientSize.Width - 2*_nBorderWidth;
            iTop = _nBorderWidth + 1;
            iClientHeight = ClientSize.Height - 2*_nBorderWidth - 1;

            #endregion

            // A zero-sized control, for example while minimized, or one too small to hold the
            // scroll bars and borders, returns early and leaves the previous layout and bitmap in
            // place; a zero-sized Bitmap would throw.
            if (ClientSize.Width == 0 || ClientSize.Height == 0 ||
                nClientWidth <= myScrollWidthV || iClientHeight <= myScrollWidthH)
            {
                Logger.Write(LogLevel.Debug, "Called InitDrawing() in an invalid context");
                return;
            }

            #region Update drawing canvas, superclass drawing variables

            Logger.Write(LogLevel.Verbose,
                         "init drawing in {0},{1},{2},{3}", nBorderWidth,
                         iTop, nClientWidth, iClientHeight);
            _locAvailable = new Point(_nBorderWidth, _nBorderWidth + 1);
            // Room for the horizontal bar is reserved before its visibility is known; the +1
            // counts a partly visible last row.
            _nDrawCountV = (iClientHeight - myScrollWidthH)/ItemHeight + 1;
            _nDrawCountH = (nClientWidth - myScrollWidthV)/UnitWidth;

            Logger.Write(LogLevel.Verbose, "SB widths. V: {0}, H: {1}", myScrollWidthV, myScrollWidthH);
            Logger.Write(LogLevel.Verbose, "Counters. V: {0}, H: {1}", _nDrawCountV, _nDrawCountH);

            #region Decide, possibly revise, whether to show/hide the scroll bars.

            // The first visibility decision uses the counts that already exclude both bars; the
            // counts are only recomputed afterwards for a bar that turns out to be visible.
            bVertSBVis = myItems.Count > _nDrawCountV;
            myVs.Visible = bVertSBVis;
            myVs.Minimum = 0;
            // The bar ranges over every item index, so its value is the index of the first item
            // drawn.
            myVs.Maximum = Math.Max(0, myItems.Count - 1);

            bHorizSBVis = myMaxNoUnits > _nDrawCountH;
            myHs.Visible = bHorizSBVis;
            myHs.Minimum = 0;
            myHs.Maximum = myMaxNoUnits - 1;

            Logger.Write(LogLevel.Debug, "VisV? {0}, VisH? {1}. V SB: {2}, H SB: {3}", bVertSBVis,
                         bHorizSBVis, SBToString(myVs), SBToString(myHs));
            myClientSize =
                new Size(nClientWidth
                         - (bVertSBVis ? myScrollWidthV : 0),
                         iClientHeight -
                         (bHorizSBVis ? myScrollWidthH : 0));

            Logger.Write(LogLevel.Verbose, "Avail client size: {0}", ClientSizeAvail);

            // Example: client height 100, item height 20, horizontal bar 17: the draw count is
            // 83/20+1 = 5.
            if (bVertSBVis && myClientSize.Height != iClientHeight)
            {
                // Recomputed from the final available height; the bar stays visible but is
                // disabled if everything fits once the other bar's space is known.
                _nDrawCountV = myClientSize.Height/ItemHeight + 1;
                myVs.Enabled = myItems.Count > _nDrawCountV;
            }
            if (bHorizSBVis && myClientSize.Width != nClientWidth)
            {
                _nDrawCountH = myClientSize.Width/UnitWidth;
                myHs.Enabled = myMaxNoUnits > _nDrawCountH;
            }

            Logger.Write(LogLevel.Verbose, "Counters now. V: {0}, H: {1}", _nDrawCountV, _nDrawCountH);

            if (bVertSBVis)
            {
                // LargeChange is kept one row below a full page so the last partly visible row
                // stays on screen after paging, and it is capped by Maximum.
                myVs.LargeChange = Math.Min(myVs.Maximum, _nDrawCountV - 1);
            }
            if (bHorizSBVis)
            {
                myHs.LargeChange = Math.Min(myHs.Maximum, _nDrawCountH - 1);
            }

            #endregion

            #region Update scroll bar location and relevant onscreen buffer. Done!

            myVs.Bounds =
                new Rectangle(ClientSize.Width - myScrollWidthV - BorderWidth,
                              BorderWidth + 1, myScrollWidthV, myClientSize.Height);
            myHs.Bounds =
                new Rectangle(BorderWidth, ClientSize.Height - myScrollWidthH
                                           - BorderWidth, myClientSize.Width, myScrollWidthH);
            // A new bitmap is created on every layout pass; derived classes must fetch OffScreen
            // again after InitDrawing instead of keeping an earlier reference.
            myOffScreen = new Bitmap(myClientSize.Width, myClientSize.Height);

            #endregion

            #endregion
        }

        /// <summary>
        ///     Reset the scroll bar values and the selected item and unit to 0.
        /// </summary>
        /// <param name="bFocused">Whether to give the control the focus at the end.</param>
        public virtual void Init(bool bFocused)
        {
            // Setting the values raises ValueChanged, which repaints the control; the selection
            // fields are then assigned directly, so no SelectedIndexChanged event is raised.
            VScrollBar.Value = 0;
            HScrollBar.Value = 0;
            mySelectedItem = 0;
            mySelectedUnit = 0;
            if (bFocused)
            {
                Select();
            }
        }

        #region PROTECTED MEMBER VARIABLES, SETTERS/GETTERS

        #region Access to the drawing engine whilst painting.

        /// <summary>
        ///     Index of the first item to be drawn: the vertical scroll bar value
        ///     if the scroll bar is visible, 0 otherwise.
        /// </summary>
        protected int StartItemIdx
        {
            get { return VScrollBar.Visible ? VScrollBar.Value : 0; }
        }

        /// <summary>
        ///     Index of the first unit to be drawn: the horizontal scroll bar value
        ///     if the scroll bar is visible, 0 otherwise.
        /// </summary>
        protected int StartUnitIdx
        {
            get { return HScrollBar.Visible ? HScrollBar.Value : 0; }
        }

        /// <summary>
        ///     Index of the last item to be drawn if the vertical scroll bar
        ///     is visible, the number of items otherwise.
        /// </summary>
        protected int EndItemIdx
        {
            // With the bar hidden this returns Count, which is one past the last index, while with
            // it visible it is an inclusive index; callers must allow for both.
            get { return VScrollBar.Visible ? VScrollBar.Value + _nDrawCountV - 1 : Items.Count; }
        }

        /// <summary>
        ///     Index of the last unit to be drawn if the horizontal scroll bar
        ///     is visible, the maximum number of units otherwise.
        /// </summary>
        protected int EndUnitIdx
        {
            get { return HScrollBar.Visible ? HScrollBar.Value + DrawCountH - 1 : MaxNoUnits; }
        }

        #endregion

        protected string SBToString(ScrollBar theSb)
        {
            return String.Format("Visible? {0}, Min: {1}, Max: {2}, Changes Small: {3}," +
                                 " Large: {4}, val: {5}", theSb.Visible, theSb.Minimum, theSb.Maximum,
                                 theSb.SmallChange, theSb.LargeChange, theSb.Value);
        }

        /// <summary>
        /// Moves the bars the least needed to bring the item and unit into view, keeping them clear
        /// of the last, possibly partial, row or column.
        /// </summary>
        private bool AdjustScrollbarValues(int theItemNo, int theUnitNo)
        {
            bool bChanged = false;

            Logger.Write(LogLevel.Verbose, "adjust scroll for {0}/{1}", theItemNo, theUnitNo);

            if (theItemNo < 0 || theUnitNo < 0)
            {
                return false;
            }

            Logger.Write(LogLevel.Verbose, "current limit: {0}/{1}", myVs.Value + DrawCountV - 1,
                         myHs.Value + DrawCountH - 1);
            if (theItemNo < myVs.Value)
            {
                myVs.Value = theItemNo;
                bChanged = true;
            }
            else if (theItemNo >= myVs.Value + DrawCountV - 1)
            {
                // Example: 5 rows fit and the bar is at 0; selecting item 4 sets the value to 1,
                // so rows 1 to 5 are drawn and item 4 is not the last, partial row.
                myVs.Value = theItemNo - DrawCountV + 2;
                bChanged = true;
            }

            if (theUnitNo < myHs.Value)
            {
                myHs.Value = theUnitNo;
                Logger.Write(LogLevel.Verbose, "horiz: {0}", myHs.Value);
                bChanged = true;
            }
            else if (theUnitNo >= myHs.Value + DrawCountH - 1)
            {
                myHs.Value = theUnitNo - DrawCountH + 2;
                Logger.Write(LogLevel.Verbose, "horiz: {0}", myHs.Value);
                bChanged = true;
            }

            return bChanged;
        }

        public void EnsureVisible(int theItemNo, int theUnitNo)
        {
            AdjustScrollbarValues(theItemNo, theUnitNo);
        }

        #endregion
    }
}
