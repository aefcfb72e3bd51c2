using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// Every piece of per-node state (expanded, selected, checked, row index) is looked up by the
   /// element object, so elements must keep stable Equals and GetHashCode results while shown; an
   /// element whose hash changes drops out of all these maps at once.
   /// </summary>
   public class TreeList : UserControl, ISelectionProvider
   {
      #region Private members

      #region Properties
      /// <summary>
      /// This field shadows Control.BackColor; OnPaint fills the client area with it only when it
      /// is not Transparent, while base.BackColor stays Transparent from the constructor on.
      /// </summary>
      private Color backColor = Color.Transparent;
      private ControlBorder.Style border = ControlBorder.Style.SmallRoundShadow;
      private ITheme theme;
      /// <summary>
      /// The default providers let plain lists and TreeListNode trees display without any custom
      /// provider; both can be swapped at any time through the public properties.
      /// </summary>
      private IContentProvider contentProvider = new DefaultContentProvider();
      private ILabelProvider labelProvider = new DefaultLabelProvider();

      private bool showPlusMinus;
      private bool showLines;
      private bool checkBoxes;
      private bool multiSelect;
      private bool simpleMultiSelect;
      private bool rowHotlightMouse = true;
      /// <summary>
      /// Pixels added per nesting level. DrawTreeColumnCell and RowHitTest both multiply it by
      /// IndentLevel, so the drawn glyphs and their click targets move together when it changes.
      /// </summary>
      private int defaultIndent = 15;     // per indent
      private string sortColumnId = "";
      private bool sortAscending = true;

      private ColumnsImpl columns;
      private IRowDataRenderer rowDataRenderer;

      private object rowData;

      /// <summary>
      /// The flattened list of rows in display order: each root, then its children if expanded,
      /// recursively. Null means stale; GetRows rebuilds it, and the RowData, ContentProvider and
      /// Expanded setters null it.
      /// </summary>
      private IList visibleRowElements;
      /// <summary>
      /// Maps each visible element to its index in visibleRowElements; it must be kept in step with
      /// that list, which is why SetExpanded renumbers every row below an inserted or removed
      /// block.
      /// </summary>
      private IDictionary<object, int> visibleRowsElementMap = new Dictionary<object, int>();
      /// <summary>
      /// Only the keys matter; the stored value is always true. An element can be recorded as
      /// expanded while one of its ancestors is collapsed, and its children reappear once that
      /// ancestor opens.
      /// </summary>
      private IDictionary<object, bool> expandedElements = new Dictionary<object, bool>(); // hashtable of expanded nodes
      /// <summary>
      /// An element missing from this map reads as Unchecked in ElementCheckState; ClearAllChecked
      /// empties it.
      /// </summary>
      private IDictionary<object, CheckState> elementCheckStates = new Dictionary<object, CheckState>();
      /// <summary>
      /// Keys are the selected elements and the values are null. The Selected setter replaces the
      /// whole table instead of editing it, so it can compare old and new sets.
      /// </summary>
      private IDictionary selectedRowElements = new Hashtable();  // hashtable of selected rows
      /// <summary>
      /// The last element in the most recent selection list; keyboard navigation, Space and double
      /// click act on it.
      /// </summary>
      private object lastSelectedElement;
      /// <summary>
      /// The first element in the most recent selection list; Shift-click selects the range from
      /// it, so it acts as the anchor.
      /// </summary>
      private object firstSelectedElement;
      /// <summary>
      /// The row element under the mouse, drawn with the hotlight colors; null when the pointer is
      /// outside any row.
      /// </summary>
      private object hotlightRowElement;
      #endregion

      /// <summary>
      /// Restored by SetOverrideCursor(null) after the header has shown a resize or hand cursor.
      /// </summary>
      private Cursor defaultCursor = Cursors.Default;

      #region Scrollbars
      private HScrollBar hScrollBar;
      /// <summary>
      /// A subclass that raises PageUp and PageDown events so paging can be measured in whole rows
      /// of varying height.
      /// </summary>
      private VertScrollBar vScrollBar;
      #endregion

      /// <summary>
      /// When false, OnPaint returns at once; BeginUpdate clears it and EndUpdate sets it again.
      /// </summary>
      private bool bRedraw = true;

      private IContainer components = null;
      #endregion

      #region Constructor
      public TreeList()
      {
         // Double buffering together with painting everything in WM_PAINT avoids flicker from
         // separate background erasing.
         SetStyle(ControlStyles.SupportsTransparentBackColor, true);
         SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
         SetStyle(ControlStyles.AllPaintingInWmPaint, true);

         InitializeComponent();

         // Keeps the base background transparent; the visible background comes from the backColor
         // field painted in OnPaint.
         base.BackColor = Color.Transparent;
         ResizeRedraw = true;

         // Created after InitializeComponent so that the scroll bars already exist when the
         // handlers below are attached.
         columns = new ColumnsImpl(this);
         rowDataRenderer = new DefaultRowDataRenderer(this);

         // Adding a column stores this tree in the column, which its property setters then use to
         // invalidate the control.
         columns.CollectionChanged += new NotifyCollectionChangedEventHandler<Column>(OnColumnsPropertyChanged);
         hScrollBar.Scroll += new ScrollEventHandler(hScrollBar_Scroll);
         hScrollBar.ValueChanged += new EventHandler(hScrollBar_ValueChanged);
         vScrollBar.Scroll += new ScrollEventHandler(vScrollBar_Scroll);
         vScrollBar.ValueChanged += new EventHandler(vScrollBar_ValueChanged);
         vScrollBar.PageUp += new EventHandler(vScrollBar_PageUp);
         vScrollBar.PageDown += new EventHandler(vScrollBar_PageDown);
      }
      #endregion

      #region Public properties
      /// <summary>
      /// Declared with new, so code holding the control as a Control reaches base.BackColor instead
      /// of this value.
      /// </summary>
      public new Color BackColor
      {
         get { return (backColor); }
         set
         {
            if (backColor != value)
            {
               backColor = value;
               Invalidate();
            }
         }
      }

      public new Color ForeColor
      {
         get { return (base.ForeColor); }
         set { base.ForeColor = value; }
      }

      /// <summary>
      /// Refresh repaints at once, because a border change also changes the client rectangle used
      /// for layout.
      /// </summary>
      public ControlBorder.Style Border
      {
         get { return (border); }
         set
         {
            if (border != value)
            {
               border = value;
               Refresh();
            }
         }
      }

      /// <summary>
      /// The value is remembered as the default so that SetOverrideCursor(null) returns to it after
      /// temporary header cursors.
      /// </summary>
      public override Cursor Cursor
      {
         get { return (base.Cursor); }
         set
         {
            defaultCursor = value;
            base.Cursor = defaultCursor;
         }
      }

      /// <summary>
      /// Header settings live in ColumnsImpl, which computes DisplayHeaderHeight from them.
      /// </summary>
      public HeaderRows NumHeaderRows
      {
         get { return (columns.NumHeaderRows); }
         set { columns.NumHeaderRows = value; }
      }

      public int HeaderRowHeight
      {
         get { return (columns.HeaderRowHeight); }
         set { columns.HeaderRowHeight = value; }
      }

      /// <summary>
      /// These row appearance settings are forwarded to the current renderer; the RowDataRenderer
      /// setter copies them to a replacement renderer.
      /// </summary>
      public bool RowAlternatingColors
      {
         get { return (rowDataRenderer.RowAlternatingColors); }
         set { rowDataRenderer.RowAlternatingColors = value; }
      }

      public bool RowSeparatorLines
      {
         get { return (rowDataRenderer.RowSeparatorLines); }
         set { rowDataRenderer.RowSeparatorLines = value; }
      }

      public int DefaultRowHeight
      {
         get { return (rowDataRenderer.DefaultRowHeight); }
         set { rowDataRenderer.DefaultRowHeight = value; }
      }

      public Color RowHotlightColor
      {
         get { return (rowDataRenderer.RowHotlightColor); }
         set { rowDataRenderer.RowHotlightColor = value; }
      }

      public Color RowHotlightColorText
      {
         get { return (rowDataRenderer.RowHotlightColorText); }
         set { rowDataRenderer.RowHotlightColorText = value; }
      }

      public Color RowSelectedColor
      {
         get { return (rowDataRenderer.RowSelectedColor); }
         set { rowDataRenderer.RowSelectedColor = value; }
      }

      public Color RowSelectedColorText
      {
         get { return (rowDataRenderer.RowSelectedColorText); }
         set { rowDataRenderer.RowSelectedColorText = value; }
      }

      /// <summary>
      /// Switching multi-select off while several rows are selected keeps only lastSelectedElement,
      /// through the Selected setter, which also fires SelectedItemsChanged.
      /// </summary>
      public bool MultiSelect
      {
         get { return (multiSelect); }
         set
         {
            if (multiSelect != value)
            {
               multiSelect = value;
               if (!multiSelect && selectedRowElements.Count > 1)
                  Selected = new object[] { lastSelectedElement };
            }
         }
      }

      /// <summary>
      /// When true, OnMouseDown treats every click as if Ctrl were held, so each click toggles one
      /// row in or out of the selection.
      /// </summary>
      [DefaultValue(false)]
      public bool SimpleMultiSelect
      {
         get { return (simpleMultiSelect); }
         set { simpleMultiSelect = value; }
      }

      public ScrollBar HScrollBar
      {
         get { return (hScrollBar); }
      }

      /// <summary>
      /// The vertical bar counts rows, not pixels: its Value is the index of the top visible row in
      /// the flattened list.
      /// </summary>
      public ScrollBar VScrollBar
      {
         get { return (vScrollBar); }
      }

      public IList<Column> Columns
      {
         get { return (columns); }
      }

      /// <summary>
      /// ColumnsImpl clamps this to between zero and the number of columns.
      /// </summary>
      public int NumLockedColumns
      {
         get { return (columns.NumLockedColumns); }
         set { columns.NumLockedColumns = value; }
      }

      public bool RowHotlightMouse
      {
         get { return (rowHotlightMouse); }
         set
         {
            if (rowHotlightMouse != value)
            {
               rowHotlightMouse = value;
               Invalidate();
            }
         }
      }

      public int DefaultIndent
      {
         get { return (defaultIndent); }
         set
         {
            if (defaultIndent != value)
            {
               defaultIndent = value;
               Invalidate();
            }
         }
      }

      public bool ShowPlusMinus
      {
         get { return (showPlusMinus); }
         set
         {
            if (showPlusMinus != value)
            {
               showPlusMinus = value;
               Invalidate();
            }
         }
      }

      public bool ShowLines
      {
         get { return (showLines); }
         set
         {
            if (showLines != value)
            {
               showLines = value;
               Invalidate();
            }
         }
      }

      public bool CheckBoxes
      {
         get { return (checkBoxes); }
         set
         {
            if (checkBoxes != value)
            {
               checkBoxes = value;
               Invalidate();
            }
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public int TopRow
      {
         get { return (vScrollBar.Value); }
         set
         {
            // Clamps into the scroll range; for example with Minimum 0 and Maximum 10 a request
            // for 15 becomes 10. The range itself is recomputed by UpdateScrollbars on every
            // paint.
            value = Math.Max(vScrollBar.Minimum, Math.Min(vScrollBar.Maximum, value));
            if (value != vScrollBar.Value)
            {
               vScrollBar.Value = value;
               Invalidate();
            }
         }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public object RowData
      {
         get { return (rowData); }
         set
         {
            // The previous flag is saved so that EndUpdate runs only when painting was on before;
            // inside a caller's own BeginUpdate this leaves painting off until that caller
            // finishes.
            bool bRedrawOld = bRedraw;
            try
            {
               BeginUpdate();
               SetRowData(value);
            }
            finally
            {
               if (bRedrawOld)
                  EndUpdate();
            }
         }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public IContentProvider ContentProvider
      {
         get { return (contentProvider); }
         set
         {
            contentProvider = value;
            // The cached rows belong to the old provider, so they are discarded; the expanded,
            // selected and checked maps are kept as they are.
            visibleRowElements = null;
            Invalidate();
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public ILabelProvider LabelProvider
      {
         get { return (labelProvider); }
         set
         {
            labelProvider = value;
            Invalidate();
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public IRowDataRenderer RowDataRenderer
      {
         get { return (rowDataRenderer); }
         set
         {
            // The seven settings in the interface are copied onto the incoming renderer before it
            // takes over, so swapping renderers keeps the current look.
            if (rowDataRenderer != value)
            {
               // Carry the current settings over to the new renderer.
               value.DefaultRowHeight = rowDataRenderer.DefaultRowHeight;
               value.RowAlternatingColors = rowDataRenderer.RowAlternatingColors;
               value.RowHotlightColor = rowDataRenderer.RowHotlightColor;
               value.RowHotlightColorText = rowDataRenderer.RowHotlightColorText;
               value.RowSelectedColor = rowDataRenderer.RowSelectedColor;
               value.RowSelectedColorText = rowDataRenderer.RowSelectedColorText;
               value.RowSeparatorLines = rowDataRenderer.RowSeparatorLines;
               rowDataRenderer = value;
               Invalidate();
            }
         }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public IList SelectedItems
      {
         get { return (Selected); }
         set { Selected = value; }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public IList Selected
      {
         // Returns a fresh copy built from the Hashtable keys, so its order is not the order in
         // which elements were selected and callers can change it freely.
         get { return (new ArrayList(selectedRowElements.Keys)); }
         set
         {
            // The setter computes which rows actually changed state, repaints only those, and
            // fires SelectedItemsChanged only when the selected set differs from before.
            IDictionary oldSelected = selectedRowElements;
            firstSelectedElement = null;
            lastSelectedElement = null;

            IList changedElements = new ArrayList();
            // Starts as a copy of the old selection; entries that are selected again are removed,
            // so whatever is left afterwards was deselected.
            IDictionary unselectedElements = new Hashtable(oldSelected);
            selectedRowElements = new Hashtable();
            // A null or empty value clears the selection.
            if (value != null && value.Count > 0)
            {
               foreach (object element in value)
               {
                  if (firstSelectedElement == null)
                     firstSelectedElement = element;
                  lastSelectedElement = element;

                  // Worked example: old {A, B}, new [B, C]. B is found and removed from the
                  // leftovers, C is new and recorded as changed, and A remains as a leftover,
                  // giving changed rows C and A. first becomes B and last becomes C.
                  if (unselectedElements.Contains(element))
                     unselectedElements.Remove(element);
                  else
                     changedElements.Add(element);

                  // Duplicates in the incoming list are ignored.
                  if (!selectedRowElements.Contains(element))
                     selectedRowElements.Add(element, null);
               }
            }
            foreach (object element in unselectedElements.Keys)
               changedElements.Add(element);

            InvalidateRows(changedElements);
            // Expands the ancestors of the last element and scrolls it into view; a null element
            // is ignored.
            EnsureVisible(lastSelectedElement);

            // Compares key sets, so re-setting the same elements in another order raises no event.
            if (!AreCollectionsEqual(oldSelected, selectedRowElements.Keys))
               FireSelectedChanged();
         }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public IList Expanded
      {
         get
         {
            ArrayList expanded = new ArrayList();
            expanded.AddRange((ICollection)expandedElements.Keys);
            return (expanded);
         }
         set
         {
            // The same saved-flag pattern as RowData, so the cache rebuild shows in a single
            // repaint.
            bool bRedrawOld = bRedraw;
            try
            {
               BeginUpdate();
               // Replaces the whole expanded set. Unlike SetExpanded, it does not ask whether an
               // element has children, and duplicates are ignored.
               expandedElements.Clear();
               foreach (object element in value)
               {
                  if (!expandedElements.ContainsKey(element))
                     expandedElements.Add(element, true);
               }
               // The flattened rows must be rebuilt from the new expanded set on the next GetRows.
               visibleRowElements = null;
            }
            finally
            {
               if (bRedrawOld)
                  EndUpdate();
            }
         }
      }
      #endregion

      #region Private methods
      /// <summary>
      /// Called when the collection of visible columns is changed
      /// </summary>
      private void OnColumnsPropertyChanged(object sender, NotifyCollectionChangedEventArgs<Column> e)
      {
         // Only added columns receive the back-reference; removed columns keep theirs.
         if (e.Action == NotifyCollectionChangedAction.Add)
         {
            foreach (Column column in e.NewItems)
               column.Tree = this;
         }
         Invalidate();
      }

      private void hScrollBar_ValueChanged(object sender, System.EventArgs e)
      {
         Invalidate();
      }

      private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
      {
         Invalidate();
      }

      private void vScrollBar_ValueChanged(object sender, System.EventArgs e)
      {
         Invalidate();
      }

      private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
      {
         Invalidate();
      }

      /// <summary>
      /// Find the row number for up one page to be visible.
      /// </summary>
      private int FindRowOnePageUp(int row)
      {
         // Returns the top row index for a page up from row: the smallest index such that rows
         // index through row-1 all fit in the visible rows area. Row 0 is already at the top.
         if (row == 0)
            return (row);

         // Ok need to get where is the bottom of the displayable area
         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);

         // The available height is the client area under the header (plus a one-pixel line), less
         // the horizontal bar when it shows.
         Rectangle drawRect = new Rectangle(rect.Location, rect.Size);
         drawRect.Offset(0, columns.DisplayHeaderHeight + 1);  // Offset it by the header height.
         drawRect.Height -= columns.DisplayHeaderHeight + 1;  // Reduce height by the header height.

         // Now see if there is a horizontal bar and reduce in height if there is.
         if (hScrollBar.Visible)
         {
            // The same 17-pixel bar height that UpdateScrollbars uses, clamped to zero for very
            // short controls so the height cannot go negative.
            int nHScrollHeight = 17;
            nHScrollHeight = Math.Max(0, Math.Min(nHScrollHeight, rect.Height - columns.DisplayHeaderHeight - 4));
            drawRect.Height -= nHScrollHeight;
         }

         // Trace with rows of 20 pixels, 100 pixels available and row 10: start at 9 with 20
         // pixels, then 40 gives 8, 60 gives 7, 80 gives 6, 100 gives 5, and 120 no longer fits,
         // so the result is 5 and rows 5 to 9 fill the view. visibleRowElements must already be
         // built.
         int currRow = row - 1;
         int currRowHeight = rowDataRenderer.RowHeight(visibleRowElements[currRow]);
         while (currRow > 0 && currRowHeight <= drawRect.Height)
         {
            currRowHeight += rowDataRenderer.RowHeight(visibleRowElements[currRow - 1]);
            if (currRowHeight <= drawRect.Height)
               currRow--;
         }
         // Limited to the scroll range so the result can be assigned to the bar directly.
         return (Math.Min(currRow, vScrollBar.Maximum));
      }

      /// <summary>
      /// Find the row number for down one page to be visible.
      /// </summary>
      private int FindRowOnePageDown(int row)
      {
         // Returns the first row below a page that starts at row, i.e. the top row for a page
         // down; the last row is returned unchanged.
         if (row == visibleRowElements.Count - 1)
            return (row);

         // Ok need to get where is the bottom of the displayable area
         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);

         Rectangle drawRect = new Rectangle(rect.Location, rect.Size);
         drawRect.Offset(0, columns.DisplayHeaderHeight + 1);  // Offset it by the header height.
         drawRect.Height -= columns.DisplayHeaderHeight + 1;  // Reduce height by the header height.

         // Now see if there is a horizontal bar and reduce in height if there is.
         if (hScrollBar.Visible)
         {
            int nHScrollHeight = 17;
            nHScrollHeight = Math.Max(0, Math.Min(nHScrollHeight, rect.Height - columns.DisplayHeaderHeight - 4));
            drawRect.Height -= nHScrollHeight;
         }

         // Trace with rows of 20 pixels, 100 pixels available and row 0: start at 1 with 20, then
         // 40, 60, 80 and 100 move it to 5, and 120 stops, so rows 0 to 4 fill one page and 5 is
         // returned.
         int currRow = row + 1;
         int currRowHeight = rowDataRenderer.RowHeight(visibleRowElements[currRow - 1]);
         while (currRow < visibleRowElements.Count && currRowHeight <= drawRect.Height)
         {
            currRowHeight += rowDataRenderer.RowHeight(visibleRowElements[currRow]);
            if (currRowHeight <= drawRect.Height)
               currRow++;
         }
         // Can return Count, one past the last row, so callers clamp the result to the bar's
         // Maximum or to Count-1.
         return (Math.Min(currRow, visibleRowElements.Count));
      }

      /// <summary>
      /// Raised by VertScrollBar in place of its default paging. Because rows can differ in height,
      /// the page size is measured here by summing row heights; setting Value raises ValueChanged,
      /// which repaints.
      /// </summary>
      private void vScrollBar_PageUp(object sender, System.EventArgs e)
      {
         vScrollBar.Value = FindRowOnePageUp(vScrollBar.Value);
      }

      /// <summary>
      /// Clamped because FindRowOnePageDown may return one past the last row.
      /// </summary>
      private void vScrollBar_PageDown(object sender, System.EventArgs e)
      {
         vScrollBar.Value = Math.Min(vScrollBar.Maximum, FindRowOnePageDown(vScrollBar.Value));
      }

      /// <summary>
      /// Sets the root row element for the tree
      /// </summary>
      private void SetRowData(object newRowData)
      {
         // We want to expand and select the same elements (if they exist)
         IDictionary<object, IList<string>> expandedPaths = GetElementPaths(Expanded);
         // Both path maps are taken before rowData is replaced, since GetElementPath climbs
         // parents through the provider and yields an empty path once rowData is null.
         IDictionary<object, IList<string>> selectedPaths = GetElementPaths(Selected);

         object oldInput = rowData;
         rowData = newRowData;
         visibleRowElements = null;

         // With no provider, the old expanded and selected sets are left as they were.
         if (contentProvider != null)
         {
            // Tells the provider about the new input before its roots are asked for, so it can
            // refresh anything it derives from the input.
            contentProvider.InputChanged(oldInput, rowData);

            // go back and set the expanded and selected elements, (if they exist) as they existed previously.
            IList rootElements = contentProvider.GetElements(rowData);
            // If the new input has no roots, the expanded and selected sets are also left
            // untouched.
            if (rootElements != null && rootElements.Count > 0)
            {
               IList newElements = new ArrayList();
               foreach (KeyValuePair<object, IList<string>> expandedPair in expandedPaths)
               {
                  object element = FindElementByPath(rootElements, expandedPair.Value);
                  if (element != null)
                     newElements.Add(element);
               }
               // Runs inside the RowData setter's BeginUpdate, so the Expanded setter sees
               // painting already off and does not call EndUpdate itself.
               Expanded = newElements;

               IList newSelected = new ArrayList();
               foreach (KeyValuePair<object, IList<string>> selectedPair in selectedPaths)
               {
                  // A selected element that still hangs under one of the new roots is kept by
                  // identity; otherwise an element with the same ToString path is looked for, and
                  // selections with no match are dropped.
                  if (ElementExists(rootElements, selectedPair.Key))
                     newSelected.Add(selectedPair.Key);
                  else
                  {
                     object element = FindElementByPath(rootElements, selectedPair.Value);
                     if (element != null)
                        newSelected.Add(element);
                  }
               }
               Selected = newSelected;
            }
         }
      }

      /// <summary>
      /// Maps each distinct element to its root-first path; returns an empty map when no provider
      /// or input is set.
      /// </summary>
      private IDictionary<object, IList<string>> GetElementPaths(IList elements)
      {
         IDictionary<object, IList<string>> elementsPaths = new Dictionary<object, IList<string>>();
         if ((contentProvider != null) && (rowData != null))
         {
            foreach (object element in elements)
            {
               if (!elementsPaths.ContainsKey(element))
                  elementsPaths.Add(element, GetElementPath(element));
            }
         }
         return elementsPaths;
      }

      private IList<string> GetElementPath(object element)
      {
         // Get the path as a list string of objects
         IList<string> path = new List<string>();

         // Worked example: element C under B under root A yields ["A", "B", "C"]. The path uses
         // ToString, so siblings with equal text cannot be told apart later.
         if ((contentProvider != null) && (rowData != null))
         {
            object theElement = element;
            while (theElement != null)
            {
               path.Insert(0, theElement.ToString());
               theElement = contentProvider.GetParent(theElement);
            }
         }
         return (path);
      }

      /// <summary>
      /// Fires CheckedChanged only when the state really changes. An Indeterminate box counts as
      /// different from both targets, so either direction fires.
      /// </summary>
      private void SetCheckedAndNotify(object element, bool bChecked)
      {
         bool bFireCheckChange = false;
         // Decides from the current state before writing, because SetChecked always stores the
         // value and would hide whether anything changed.
         if (bChecked)
            bFireCheckChange = !(ElementCheckState(element) == CheckState.Checked);
         else
            bFireCheckChange = !(ElementCheckState(element) == CheckState.Unchecked);

         if (bFireCheckChange)
         {
            SetChecked(element, bChecked);
            if (CheckedChanged != null)
               CheckedChanged(this, new ItemEventArgs(element));
         }
      }

      /// <summary>
      /// Follows a ToString path down from the roots, one level per entry, taking the first sibling
      /// whose text matches. An empty path or a missing level returns null.
      /// </summary>
      private object FindElementByPath(IList rootElements, IList<string> path)
      {
         if (rootElements == null)
            return null;

         IList elements = rootElements;
         for (int i = 0; i < path.Count && elements != null; ++i)
         {
            object foundElement = null;
            foreach (object element in elements)
            {
               if (element.ToString() == path[i])
               {
                  foundElement = element;
                  break;
               }
            }
            if (foundElement != null)
            {
               // Example with path ["A", "B"]: "A" is found among the roots at i = 0, its children
               // are fetched, then "B" is found at the last index and returned.
               if (i == path.Count - 1)
                  return foundElement;

               // Get the children associated with this
               elements = contentProvider.GetChildren(foundElement);
            }
            else
               elements = null;
         }
         return null;
      }

      /// <summary>
      /// Climbs from the element to its top ancestor and checks whether that ancestor is in the
      /// given root list, using the list's own Contains equality.
      /// </summary>
      private bool ElementExists(IList rootElements, object element)
      {
         if (rootElements == null)
            return false;

         if ((contentProvider != null) && (rowData != null))
         {
            // Back up to the root element and see if it is in the rootElements list.
            object foundElement = contentProvider.GetParent(element);
            while (foundElement != null)
            {
               element = foundElement;
               foundElement = contentProvider.GetParent(element);
            }
            return (rootElements.Contains(element));
         }
         return false;
      }

      /// <summary>
      /// The part of the control where rows are drawn: below the header and clear of whichever
      /// scroll bars are visible. Drawing, hit testing and row invalidation all measure from this
      /// rectangle.
      /// </summary>
      private Rectangle RowsAreaRectangle
      {
         get
         {
            Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);

            int headerHeight = columns.DisplayHeaderHeight;

            // Shrink to offset the column header space
            rect.Height -= headerHeight;
            rect.Y += headerHeight;

            // Shrink to offset the horizontal scrollbar
            if (hScrollBar.Visible)
               rect.Height -= hScrollBar.Height;

            // Shrink to offset the vertical scrollbar
            if (vScrollBar.Visible)
            {
               // In right-to-left layout the vertical bar sits on the left, so the rows area also
               // moves right by its width.
               rect.Width -= vScrollBar.Width;
               if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                  rect.X += vScrollBar.Width;
            }
            return (rect);
         }
      }

      /// <summary>
      /// The header is drawn across the top of rectDraw at the current display height; the rows are
      /// drawn below it.
      /// </summary>
      private void DrawControl(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
      {
         columns.DrawColumns(
            graphics,
            new Rectangle(rectDraw.Location, new Size(rectDraw.Width, columns.DisplayHeaderHeight))
            );

         DrawRowData(graphics, clipRect, rectDraw);
      }

      /// <summary>
      /// Nothing is drawn without input, providers or columns, or when no rows are visible.
      /// </summary>
      private void DrawRowData(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
      {
         if (rowData == null || contentProvider == null || labelProvider == null)
            return;

         if (columns.Count == 0)
            return;

         IList rows = GetRows();
         if (rows.Count == 0)
            return;

         Rectangle drawRect = RowsAreaRectangle;

         // Excludes the band above the rows area, adding to the clip set in OnPaint, so rows can
         // never paint over the header.
         graphics.SetClip(new Rectangle(0, 0, ClientRectangle.Width, drawRect.Top), CombineMode.Exclude);

         rowDataRenderer.Draw(graphics, clipRect, drawRect);
      }

      /// <summary>
      /// Decides which scroll bars are needed, sets their ranges, and places them inside the
      /// border. It runs on every paint and before fitting or scrolling calculations, so bar layout
      /// always follows the current size, columns and rows.
      /// </summary>
      private void UpdateScrollbars()
      {
         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);

         Rectangle drawRect = new Rectangle(rect.Location, rect.Size);
         drawRect.Offset(0, columns.DisplayHeaderHeight + 1);  // Offset it by the header height.
         drawRect.Height -= columns.DisplayHeaderHeight + 1;  // Reduce height by the header height.

         int totalRowsHeight;

         // Only visible columns count toward the scrollable width.
         int totalColumnsWidth = columns.Width;

         int hScrollHeight = 17;
         int vScrollWidth = 17;

         // Set the dimensions for either scroll bar.
         hScrollHeight = Math.Max(0, Math.Min(hScrollHeight, rect.Height - columns.DisplayHeaderHeight - 4));
         // Both bars are limited to 17 pixels and shrink toward zero on very small controls.
         vScrollWidth = Math.Max(0, Math.Min(vScrollWidth, rect.Width - 4));

         bool bVScrollEverything = false;
         // If the columns are already too wide, the horizontal bar is certain, and its height is
         // taken from the rows area before rows are measured.
         if (totalColumnsWidth > drawRect.Right)
         {
            drawRect.Height -= hScrollHeight;
            bVScrollEverything = true;
         }

         // Row heights are summed from the first row until they exceed the available height; that
         // is enough to know the vertical bar is needed.
         IList visibleRows = GetRows();
         bool bVisibleVScroll = false;
         totalRowsHeight = 0;
         {
            int currRow;
            for (currRow = 0; currRow < visibleRows.Count && !bVisibleVScroll; ++currRow)
            {
               totalRowsHeight += rowDataRenderer.RowHeight(visibleRowElements[currRow]);

               if (totalRowsHeight > drawRect.Height)
                  bVisibleVScroll = true;
            }
         }

         int maxScrollableVScrollRow = 0;
         if (bVisibleVScroll)
         {
            // The vertical bar narrows the rows area, which is why the horizontal check is
            // repeated below with the reduced width.
            drawRect.Width = Math.Max(0, drawRect.Width - vScrollWidth);

            // Finds the largest useful top row by summing heights from the bottom. Example: 10
            // rows of 20 pixels and 100 pixels available: rows 9 to 5 fit and each decrements the
            // counter from 10 to 5, and row 4 breaks out, so Maximum becomes 5 and rows 5 to 9
            // fill the last page.
            maxScrollableVScrollRow = visibleRows.Count;
            totalRowsHeight = 0;
            for (int currRow = visibleRows.Count - 1; currRow >= 0; --currRow)
            {
               totalRowsHeight += rowDataRenderer.RowHeight(visibleRowElements[currRow]);
               if (totalRowsHeight > drawRect.Height)
                  break;
               maxScrollableVScrollRow--;
            }
            maxScrollableVScrollRow = Math.Min(maxScrollableVScrollRow, visibleRows.Count - 1);
         }
         else
            vScrollWidth = 0;

         // When the horizontal bar was not certain before, the narrower area left by the vertical
         // bar may now need one, and its height is then taken from the rows area.
         if (!bVScrollEverything)
         {
            if (totalColumnsWidth > drawRect.Right)
            {
               if (hScrollHeight != 0)
                  drawRect.Height = Math.Max(0, drawRect.Height - hScrollHeight);
            }
            else
               hScrollHeight = 0;
         }

         // The horizontal bar scrolls in pixels: Maximum is the total column width, LargeChange is
         // the visible width, and Value is clamped so the view does not pass beyond the last
         // column after a resize.
         if (totalColumnsWidth > drawRect.Width)
         {
            hScrollBar.Visible = true;
            hScrollBar.Maximum = totalColumnsWidth;
            hScrollBar.LargeChange = Math.Max(0, drawRect.Width); // Mono can lay a popup's tree out narrower than its border.
            hScrollBar.SmallChange = hScrollBar.LargeChange / 5;
            hScrollBar.Value = Math.Min(hScrollBar.Value, hScrollBar.Maximum - hScrollBar.LargeChange);
         }
         else
         {
            hScrollBar.Visible = false;
            hScrollBar.Value = 0;
         }

         // Adds the widths of the first NumLockedColumns visible columns; the horizontal bar is
         // placed to the side of them, because locked columns do not scroll.
         int numLockedWidth = 0;
         if (NumLockedColumns > 0)
         {
            int locked = 0;
            foreach (Column column in Columns)
            {
               if (locked >= NumLockedColumns)
                  break;
               if (column.Visible)
               {
                  numLockedWidth += column.Width;
                  locked++;
               }
            }
         }

         int posX = 0, width = 0;
         if (RightToLeft == System.Windows.Forms.RightToLeft.No)
         {
            // In left-to-right layout the bar starts after the locked columns but no later than 50
            // pixels before the right edge, so some bar always remains.
            posX = Math.Max(rect.Left, Math.Min(rect.Left + numLockedWidth, rect.Right - 50));
            width = rect.Width - vScrollWidth - posX + 1;
         }
         else
         {
            // In right-to-left layout the bar starts after the vertical bar on the left and keeps
            // a width of at least 50 pixels.
            posX = rect.Left + vScrollWidth;
            width = Math.Max(50, rect.Width - vScrollWidth - numLockedWidth);
         }
         hScrollBar.Bounds = new Rectangle(
            posX,
            rect.Bottom - hScrollHeight,
            width,
            hScrollHeight);

         // Now with the vertical scroll bar. If the number of visible rows is more than 
         // what is possible to show in the small client area then display the vertical
         // scroll bar.
         if (bVisibleVScroll)
         {
            // The vertical range is in rows; Value is clamped so that collapsing rows never leaves
            // the top row past the new Maximum.
            vScrollBar.Visible = true;
            vScrollBar.Maximum = maxScrollableVScrollRow;
            vScrollBar.LargeChange = Math.Min(vScrollBar.Maximum, 1);
            vScrollBar.SmallChange = 1;
            vScrollBar.Value = Math.Min(vScrollBar.Value, vScrollBar.Maximum);
         }
         else
         {
            // When every row fits, the view returns to the first row.
            vScrollBar.Visible = false;
            vScrollBar.Value = 0;
         }

         // The vertical bar goes on the right, or on the left in right-to-left layout, and runs
         // from under the header down to the top of the horizontal bar placed just above.
         int posX2 = (RightToLeft == System.Windows.Forms.RightToLeft.No) ? rect.Right - vScrollWidth : rect.Left;
         vScrollBar.Bounds = new Rectangle(
            posX2,
            columns.DisplayHeaderHeight + 1, // offset the header
            vScrollWidth,
            hScrollBar.Top - columns.DisplayHeaderHeight - 1);
      }

      /// <summary>
      /// ColumnsImpl calls this for resize and hand cursors over the header; null restores the
      /// cursor last given to the Cursor property.
      /// </summary>
      internal void SetOverrideCursor(Cursor cursor)
      {
         if (cursor == null)
            cursor = defaultCursor;

         if (base.Cursor != cursor)
            base.Cursor = cursor;
      }

      private IList GetRows()
      {
         // Simple caching to optimize drawing.
         // Need to recompute visibleRows if data set to null, for example.
         if (visibleRowElements == null)
         {
            // The rebuild fills the list and the index map together through a depth-first walk of
            // the expanded nodes.
            visibleRowElements = new ArrayList();
            visibleRowsElementMap.Clear();

            // Roots come from the provider for the current RowData; a null root list leaves the
            // control with no rows.
            IList rootElements = contentProvider.GetElements(RowData);
            if (rootElements != null)
               AddVisibleElements(rootElements);
         }
         return (visibleRowElements);
      }

      /// <summary>
      /// Calls GetRows only for its side effect of building the map when the cache is stale.
      /// </summary>
      private IDictionary<object, int> GetRowsElementMap()
      {
         GetRows(); // fills in map as well.
         return (visibleRowsElementMap);
      }

      /// <summary>
      /// Builds the draw state of one row from the hotlight element and the selection. Only the
      /// Hotlight and Selected bits are set here; a row number outside the list gives the default
      /// state.
      /// </summary>
      private DrawItemState RowItemState(int rowNum)
      {
         IList rows = GetRows();

         if (rowNum >= 0 && rowNum < rows.Count)
         {
            DrawItemState.DrawItemStateBits state = DrawItemState.DrawItemStateBits.Default;

            object row = rows[rowNum];

            if (hotlightRowElement == row)
               state |= DrawItemState.DrawItemStateBits.Hotlight;
            if (selectedRowElements.Contains(row))
                state |= DrawItemState.DrawItemStateBits.Selected;

            return new DrawItemState(state);
         }
         else
            return new DrawItemState(DrawItemState.DrawItemStateBits.Default);
      }

      /// <summary>
      /// Maps each row number from the top row down to its rectangle, stacking row heights until
      /// the rows area is filled; the last rectangle may be only partly visible.
      /// </summary>
      private IDictionary<int, Rectangle> GetVisibleRowRects()
      {
         IDictionary<int, Rectangle> visibleRects = null;

         IList visibleRows = GetRows();

         visibleRects = new Dictionary<int, Rectangle>();
         Rectangle rect = RowsAreaRectangle;

         int rectTop = rect.Top;
         int rowNum = vScrollBar.Value;
         while (rowNum < visibleRows.Count && rectTop < rect.Bottom)
         {
            int rowHeight = rowDataRenderer.RowHeight(visibleRowElements[rowNum]);
            visibleRects.Add(rowNum, new Rectangle(rect.Left, rectTop, rect.Width, rowHeight));
            rectTop += rowHeight;
            rowNum++;
         }
         return visibleRects;
      }

      /// <summary>
      /// Repaints only the rows of the given elements that are currently on screen, instead of the
      /// whole control.
      /// </summary>
      private void InvalidateRows(ICollection elements)
      {
         // Invalidate a group of rows at once.
         IDictionary<object, int> map = GetRowsElementMap();
         IDictionary<int, Rectangle> rowRects = null;
         foreach (object elementRow in elements)
         {
            // Null entries, elements not in the visible rows, and rows scrolled above the top are
            // skipped.
            if (elementRow != null && map.ContainsKey(elementRow))
            {
               // Don't invalidate it if its not visible.
               int rowNum = map[elementRow];
               if (rowNum >= vScrollBar.Value)
               {
                  // The rectangles are computed at most once per call, and only when at least one
                  // element needs them; rows below the visible area have no rectangle and are
                  // skipped.
                  if (rowRects == null)
                     rowRects = GetVisibleRowRects();

                  if (rowRects.ContainsKey(rowNum))
                     Invalidate(rowRects[rowNum]);
               }
            }
         }
      }

      private void FireSelectedChanged()
      {
         if (SelectedItemsChanged != null)
            SelectedItemsChanged(this, new EventArgs());
      }

      private void FireBeforeSelectedChange(BeforeSelectedChangeEventArgs eventArgs)
      {
         if (BeforeSelectedChange != null)
            BeforeSelectedChange(this, eventArgs);
      }

      /// <summary>
      /// Set equality for selection keys: equal counts plus every element of rhs found in lhs. Two
      /// nulls count as equal, and one null as different.
      /// </summary>
      private bool AreCollectionsEqual(IDictionary lhs, ICollection rhs)
      {
         if (lhs == null && rhs == null)
            return (true);

         if (lhs == null || rhs == null)
            return (false);

         if (lhs.Count != rhs.Count)
            return (false);

         foreach (object element in rhs)
         {
            if (!lhs.Contains(element))
               return (false);
         }
         return (true);
      }

      /// <summary>
      /// Appends elements in pre-order and records each index. The map's Add throws if the same
      /// element appears twice in the visible tree.
      /// </summary>
      private void AddVisibleElements(IList elements)
      {
         for (int i = 0; i < elements.Count; ++i)
         {
            object element = elements[i];
            visibleRowElements.Add(element);
            visibleRowsElementMap.Add(element, visibleRowElements.Count - 1);

            // Children are visited only when the element is both expanded and reported by the
            // provider as having children.
            if (IsExpanded(element) && HasChildElements(element))
            {
               IList children = contentProvider.GetChildren(element);
               if (children != null)
                  AddVisibleElements(children);
            }
         }
      }

      /// <summary>
      /// Counts ancestors through the provider, so a root has level 0 and its child level 1.
      /// </summary>
      private int IndentLevel(object element)
      {
         int indentLevel = 0;
         object parent = contentProvider.GetParent(element);
         while (parent != null)
         {
            indentLevel++;
            parent = contentProvider.GetParent(parent);
         }
         return (indentLevel);
      }

      /// <summary>
      /// Inserts the children of element right after insertRowNum, recursing into children that are
      /// expanded, and leaves insertRowNum on the last row inserted. Only the new rows get map
      /// entries; the caller must renumber the rows that were pushed down.
      /// </summary>
      private void AddChildRows(ref int insertRowNum, object element)
      {
         IList children = contentProvider.GetChildren(element);
         if (children == null)
            return;

         foreach (object child in children)
         {
            ++insertRowNum;
            if (visibleRowElements.Count > insertRowNum)
               visibleRowElements.Insert(insertRowNum, child);
            else
               visibleRowElements.Add(child);
            visibleRowsElementMap.Add(child, insertRowNum);

            if (IsExpanded(child))
               AddChildRows(ref insertRowNum, child);
         }
      }

      private void DoPageUp()
      {
         // Find the row of the selection, or of its closest visible ancestor.
         int rowNum = 0;
         // Finds the row of the selection, or of its nearest visible ancestor when it is hidden;
         // with nothing selected it starts from row 0.
         object element = lastSelectedElement;
         while (element != null)
         {
            if (GetRowsElementMap().ContainsKey(element))
            {
               rowNum = GetRowsElementMap()[element];
               break;
            }
            element = contentProvider.GetParent(element);
         }

         // A selection below the top row first jumps to the top row; one already at the top moves
         // a whole page up. Example: top row 10 and selection at 15 selects 10; selection at 10
         // selects FindRowOnePageUp(10).
         if (rowNum > vScrollBar.Value)
            rowNum = vScrollBar.Value;
         else
            rowNum = FindRowOnePageUp(rowNum);

         SetSelectedRowNum(rowNum);
      }

      private void DoPageDown()
      {
         // Find the row of the selection, or of its closest visible ancestor.
         int rowNum = 0;
         object element = lastSelectedElement;
         while (element != null)
         {
            if (GetRowsElementMap().ContainsKey(element))
            {
               rowNum = GetRowsElementMap()[element];
               break;
            }
            element = contentProvider.GetParent(element);
         }

         // The last row of the current page is one before the top of the next page. Example with
         // 20-pixel rows, 100 pixels available and top row 0: next page starts at 5, so the last
         // visible row is 4.
         int nextPageRow = FindRowOnePageDown(vScrollBar.Value);
         int lastVisibleRow = Math.Max(0, nextPageRow - 1);
         // A selection above the last visible row jumps to it; otherwise it moves a page further
         // down, limited to the last row. With the example above, selection 2 goes to 4 and
         // selection 4 goes to row 9.
         if (rowNum < lastVisibleRow)
            rowNum = lastVisibleRow;
         else
            rowNum = Math.Min(FindRowOnePageDown(rowNum), GetRows().Count - 1);

         SetSelectedRowNum(rowNum);
      }

      private void SetSelectedRowNum(int rowNum)
      {
         // The map holds one entry per visible row, so its Count bounds the row number; the
         // Selected setter then scrolls the row into view.
         if (rowNum >= 0 && rowNum < GetRowsElementMap().Count)
            Selected = new object[] { visibleRowElements[rowNum] };
      }
      #endregion


      /// <summary>
      /// Displayed height of the column header.
      /// </summary>
      internal int DisplayHeaderHeight
      {
         get { return (columns.DisplayHeaderHeight); }
      }

      #region Required Events

      /// <summary>
      /// Raised before a selection made by mouse or arrow keys is applied; handlers may replace or
      /// empty Selected. The mouse path applies whatever they leave, and the arrow keys skip rows
      /// left empty.
      /// </summary>
      public delegate void BeforeSelectedChangeEventHandler(object sender, BeforeSelectedChangeEventArgs e);
      public class BeforeSelectedChangeEventArgs : EventArgs
      {
         IList selected;

         internal BeforeSelectedChangeEventArgs(IList selected)
         {
            this.selected = selected;
         }

         public IList Selected
         {
            get { return selected; }
            set { selected = value; }
         }
      }
      /// <summary>
      /// Home, End, Page Up and Page Down do not raise this event; they select a row directly.
      /// </summary>
      public event BeforeSelectedChangeEventHandler BeforeSelectedChange;

      /// <summary>
      /// Fires only after the selected set has really changed, never when the same elements are
      /// selected again.
      /// </summary>
      public event EventHandler SelectedItemsChanged;

      public delegate void ItemEventHandler(object sender, ItemEventArgs e);
      public class ItemEventArgs : EventArgs
      {
         object item;

         internal ItemEventArgs(object item)
         {
            this.item = item;
         }

         public object Item
         {
            get { return item; }
         }
      }
      /// <summary>
      /// Fires from clicks and the Space key through SetCheckedAndNotify, not from SetChecked or
      /// SetCheckedState.
      /// </summary>
      public event ItemEventHandler CheckedChanged;

      public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
      public class ColumnEventArgs : EventArgs
      {
         Column column;

         internal ColumnEventArgs(Column column)
         {
            this.column = column;
         }

         public Column Column
         {
            get { return column; }
         }
      }
      /// <summary>
      /// Raised on every mouse move while a column edge is being dragged, with the column's width
      /// already updated.
      /// </summary>
      public event ColumnEventHandler ColumnResized;
      /// <summary>
      /// Raised for a header click on a column whose CanSelect is true, and only when there is more
      /// than one column.
      /// </summary>
      public event ColumnEventHandler ColumnClicked;
      #endregion

      #region Implementation of ISelectionProvider
      public virtual void ThemeChanged(ITheme visualTheme)
      {
         theme = visualTheme;
         // A null theme only clears the stored theme; the current colors stay.
         if (theme != null)
         {
            // All colors are applied while painting is off, so the control repaints once at the
            // end instead of after each setter.
            bool bRedrawOld = bRedraw;
            try
            {
               BeginUpdate();
               BackColor = theme.Window;
               columns.HeaderColor = theme.SubHeader;
               columns.HeaderTextColor = theme.SubHeaderText;
               columns.BorderColor = theme.Border;
               rowDataRenderer.RowHotlightColor = theme.Highlight;
               rowDataRenderer.RowHotlightColorText = theme.HighlightText;
               rowDataRenderer.RowSelectedColor = theme.Selected;
               rowDataRenderer.RowSelectedColorText = theme.SelectedText;
            }
            finally
            {
               if (bRedrawOld)
                  EndUpdate();
            }
         }
      }
      #endregion

      #region Public methods
      /// <summary>
      /// Returns the previous flag. There is no nesting count: a single EndUpdate turns painting
      /// back on, which is why callers only call EndUpdate when the flag they saved was true.
      /// </summary>
      public bool BeginUpdate()
      {
         bool bRedrawOld = bRedraw;
         bRedraw = false;
         return (bRedrawOld);
      }

      /// <summary>
      /// Invalidates only when painting had been off, so an unmatched call costs nothing.
      /// </summary>
      public void EndUpdate()
      {
         if (!bRedraw)
         {
            bRedraw = true;
            Invalidate();
         }
      }

      /// <summary>
      /// Selects only rows that are currently visible; children of collapsed nodes are not
      /// included.
      /// </summary>
      public void SelectAllVisible()
      {
         SelectedItems = new ArrayList(GetRows());
      }

      /// <summary>
      /// Null clears the selection and fires SelectedItemsChanged if anything had been selected.
      /// </summary>
      public void SelectNone()
      {
         SelectedItems = null;
      }


      /// <summary>
      /// Sets the sort column indicator
      /// </summary>
      public void SetSortIndicator(string columnId, bool bAscending)
      {
         // DrawColumns draws the arrow on the column whose Id equals columnId: pointing up for
         // ascending, down for descending.
         sortColumnId = columnId;
         sortAscending = bAscending;
         Invalidate();
      }

      /// <summary>
      /// Redraws the rows of the given elements.
      /// </summary>
      public void RefreshElements(ICollection elements)
      {
         // Rows that are not on screen are ignored.
         InvalidateRows(elements);
      }

      /// <summary>
      /// Gets the height required to fit the required visible rows, but not exceed the maximum allowed height.
      /// </summary>
      public int CalcFitHeight(int maxHeight)
      {
         // Returns the control height that would show every visible row without a vertical bar, or
         // maxHeight as soon as the rows alone need more.
         IList visibleRows = GetRows();
         IDictionary<object, int> visibleRowsMap = GetRowsElementMap();

         int fitHeight = 0;
         foreach (object row in visibleRows)
         {
            fitHeight += rowDataRenderer.RowHeight(row);
            if (fitHeight > maxHeight)
               return maxHeight;
         }

         // Calculate scrollbar heights for new client area.
         UpdateScrollbars();
         // Scroll bars are laid out first so that the rows area reflects the current bars.
         Rectangle rect = RowsAreaRectangle;

         // Adds everything that is not rows (header, border, horizontal bar) to the row total.
         // Example: Height 253 and rows area 200 leave 53 pixels of chrome, so rows totalling 100
         // give 100 + 253 - 200 + 1 = 154.
         return ((fitHeight + Height) - rect.Height + 1);
      }

      /// <summary>
      /// Returns null for a row number outside the visible rows.
      /// </summary>
      public object ElementForRowNum(int rowNum)
      {
         IList rows = GetRows();

         if (rowNum >= 0 && rowNum < rows.Count)
            return (rows[rowNum]);
         else
            return (null);
      }

      /// <summary>
      /// Returns whether or not the element is expanded or collapsed.
      /// </summary>
      public bool IsExpanded(object element)
      {
         // Reports only whether the element is in the expanded set; it may still be hidden under a
         // collapsed ancestor.
         return expandedElements.ContainsKey(element);
      }

      /// <summary>
      /// Sets an element to expanded or collapsed.
      /// </summary>
      public void SetExpanded(object element, bool bExpanded)
      {
         // Returns early when nothing would change, then expands or collapses only this element,
         // not its children.
         if (IsExpanded(element) == bExpanded)
            return;
         SetExpanded(element, bExpanded, false);
      }

      /// <summary>
      /// Expands or collapses one element and patches the cached rows and map in place rather than
      /// rebuilding them. With bExpandChildren the rows that appear are expanded recursively.
      /// Passing the RowData object applies the change to every row visible at that moment.
      /// </summary>
      public void SetExpanded(object element, bool bExpanded, bool bExpandChildren)
      {
         // Painting stays off for the whole operation, including recursive calls, and is restored
         // only by the outermost call that turned it off.
         bool bRedrawOld = bRedraw;
         try
         {
            BeginUpdate();

            IList visibleRows = GetRows();

            // If row data was set
            if (element == RowData)
            {
               // The visible rows are copied first because each recursive call inserts into or
               // removes from the cached list.
               IList tempVisibleRows = new ArrayList();
               foreach (object visibleRow in visibleRows)
                  tempVisibleRows.Add(visibleRow);

               foreach (object visibleElement in tempVisibleRows)
                  SetExpanded(visibleElement, bExpanded, bExpandChildren);
            }

            {
               bool bIsExpanded = IsExpanded(element);
               // rowNum stays -1 when the element has no visible row; its state is still recorded
               // but no rows move.
               int rowNum = -1;
               if (GetRowsElementMap().ContainsKey(element))
                  rowNum = GetRowsElementMap()[element];

               bool bChanged = false;
               IList newElements = new ArrayList();
               if (bExpanded && !bIsExpanded)
               {
                  // Elements without children are never recorded as expanded by this method.
                  if (contentProvider.HasChildren(element))
                  {
                     expandedElements.Add(element, true);

                     if (rowNum != -1)
                     {
                        bChanged = true;

                        // Example: an element at row 3 with two children leaves tempRowNum at 5
                        // after AddChildRows, so rows 4 and 5 are the new ones collected for
                        // recursive expansion.
                        int tempRowNum = rowNum;
                        AddChildRows(ref tempRowNum, element);
                        for (int i = rowNum + 1; i <= tempRowNum; ++i)
                           newElements.Add(visibleRows[i]);

                        // Now fix up the map.
                        ++tempRowNum;
                        // Every row after the inserted block moved down, so its map entry is
                        // replaced with its new index.
                        for (; tempRowNum < visibleRows.Count; ++tempRowNum)
                        {
                           visibleRowsElementMap.Remove(visibleRows[tempRowNum]); // remove the old 
                           visibleRowsElementMap.Add(visibleRows[tempRowNum], tempRowNum); // and now put the new
                        }
                     }
                  }
               }
               else if (!bExpanded)
               {
                  if (bIsExpanded)
                  {
                     expandedElements.Remove(element);

                     if (rowNum != -1)
                     {
                        bChanged = true;
                        int currRowNum = rowNum + 1;
                        int removedRows = 0;
                        // Removes the following rows for as long as they descend from the element;
                        // in pre-order its whole subtree sits in one block right after it.
                        while (currRowNum < visibleRows.Count && IsDecendantOf(element, visibleRows[currRowNum]))
                        {
                           visibleRowsElementMap.Remove(visibleRows[currRowNum]);
                           visibleRows.RemoveAt(currRowNum);
                           ++removedRows;
                        }

                        // Fix up the map
                        if (removedRows > 0)
                        {
                           // Rows below the removed block moved up, so their indices are
                           // rewritten; nothing needs renumbering when no rows were removed.
                           for (; currRowNum < visibleRows.Count; ++currRowNum)
                           {
                              visibleRowsElementMap.Remove(visibleRows[currRowNum]); // remove the old 
                              visibleRowsElementMap.Add(visibleRows[currRowNum], currRowNum); // and now put the new
                           }
                        }
                     }
                  }
               }

               // Now invalidate the area that has changed.
               if (bChanged)
               {
                  // Optimize for rows above the visible area.
                  if (rowNum < VScrollBar.Value)
                  {
                     // Invalidate everything
                     Invalidate();
                  }
                  else
                  {
                     // Invalidate just the changed area
                     Rectangle rectRowsArea = RowsAreaRectangle;

                     // Find the row number of the top row.
                     int visibleRowNum = vScrollBar.Value;
                     int numRows = visibleRows.Count;

                     // If the changed row is above the top row, every visible row shifts and the
                     // whole control is invalidated. Otherwise the row tops from the top row to
                     // the changed row are summed, and the area from that row's top down to the
                     // bottom of the rows area is invalidated.
                     int visiblePosY = rectRowsArea.Top;
                     while (visibleRowNum < numRows && (visibleRowNum < rowNum && visiblePosY < rectRowsArea.Bottom))
                     {
                        int rowHeight = rowDataRenderer.RowHeight(visibleRowElements[visibleRowNum]);
                        visiblePosY += rowHeight;
                        visibleRowNum++;
                     }

                     if (visibleRowNum <= rowNum)
                     {
                        // Invalidate the rest of the rows that changed
                        Invalidate(new Rectangle(rectRowsArea.Left, visiblePosY, rectRowsArea.Width, rectRowsArea.Height - (visiblePosY - rectRowsArea.Top)));
                     }
                  }
               }

               // Recursion works on the rows just inserted; any that are already expanded return
               // without change.
               if (bExpanded)
               {
                  if (bExpandChildren && newElements.Count > 0)
                  {
                     foreach (object newElement in newElements)
                        SetExpanded(newElement, true, true);
                  }
               }
            }
         }
         finally
         {
            if (bRedrawOld)
               EndUpdate();
         }
      }

      /// <summary>
      /// Returns if an element has children.
      /// </summary>
      public bool HasChildElements(object element)
      {
         // Asks the provider every time; nothing is cached.
         return (contentProvider.HasChildren(element));
      }

      #region CheckBox methods
      /// <summary>
      /// Elements never set read as Unchecked.
      /// </summary>
      public CheckState ElementCheckState(object element)
      {
         if (elementCheckStates.ContainsKey(element))
            return (elementCheckStates[element]);
         return (CheckState.Unchecked);
      }

      /// <summary>
      /// Returns only Checked elements; Indeterminate ones are left out.
      /// </summary>
      public IList CheckedElements
      {
         get
         {
            IList checkedElements = new ArrayList();
            foreach (KeyValuePair<object, CheckState> pair in elementCheckStates)
            {
               if (pair.Value == CheckState.Checked)
                  checkedElements.Add(pair.Key);
            }
            return (checkedElements);
         }
      }

      /// <summary>
      /// Sets the checkbox for an element.  This call handles whether or not to redraw a particular element or not.
      /// </summary>
      public void SetChecked(object element, bool bChecked)
      {
         // Changes the state without raising CheckedChanged; SetCheckedAndNotify is the path that
         // raises it.
         if (element == null)
            throw new ArgumentNullException();

         SetCheckedState(element, bChecked ? CheckState.Checked : CheckState.Unchecked);
      }

      /// <summary>
      /// Sets the checkbox state for an element. This call handles whether or not to redraw a particular element or not.
      /// </summary>
      public void SetCheckedState(object element, CheckState checkState)
      {
         if (element == null)
            throw new ArgumentNullException();

         // Always remove prior to setting it, so that the order that states are added
         // are recorded.
         if (elementCheckStates.ContainsKey(element))
            elementCheckStates.Remove(element);

         // The row is repainted only when the element is currently visible; hidden elements just
         // store the new state.
         elementCheckStates.Add(element, checkState);
         if (GetRowsElementMap().ContainsKey(element))
            InvalidateRows(new object[] { element });
      }

      /// <summary>
      /// Clears the checkboxes of all elements.
      /// </summary>
      public void ClearAllChecked()
      {
         // The keys are copied before Clear so that the rows that were checked can still be
         // repainted.
         ICollection<object> elementsKeys = elementCheckStates.Keys;
         IList elements = new ArrayList();
         foreach (object element in elementsKeys)
            elements.Add(element);

         if (elements.Count > 0)
         {
            elementCheckStates.Clear();
            InvalidateRows(elements);
         }
      }
      #endregion

      /// <summary>
      /// Returns the element of the row under the given client point, and what part of the row was hit.
      /// </summary>
      public object RowHitTest(Point ptClient, out RowHitState hitState)
      {
         // Returns the row element under a client point and which part was hit: Nothing outside
         // the rows area, PlusMinus or CheckBox on those glyphs, and otherwise Row. A point inside
         // the area but below the last row gives Row with a null element.
         hitState = RowHitState.Nothing;
         object rowElement = null;

         Rectangle rect = RowsAreaRectangle;
         // In right-to-left layout the x position is measured from the right edge, so glyph
         // offsets can be computed as in left-to-right layout.
         int posX = (RightToLeft == System.Windows.Forms.RightToLeft.No) ? ptClient.X : ClientRectangle.Width - ptClient.X;

         if (rect.Contains(ptClient))
         {
            int rectTop = rect.Top;
            int rowHeight = 0;

            IList rows = GetRows();
            for (int rowNum = vScrollBar.Value; rowNum < rows.Count && rectTop < rect.Bottom; ++rowNum)
            {
               rowHeight = rowDataRenderer.RowHeight(visibleRowElements[rowNum]);
               // Both bounds are strict, so a point exactly on a row's top line matches no row.
               if (ptClient.Y > rectTop && ptClient.Y < rectTop + rowHeight)
               {
                  rowElement = rows[rowNum];
                  break;
               }
               rectTop += rowHeight;
            }

            if ((rowElement != null && ShowPlusMinus) || CheckBoxes)
            {
               // Reproduces the layout of DrawTreeColumnCell: indentation first, shifted by
               // horizontal scrolling when the tree column is not locked.
               int indentLevel = IndentLevel(rowElement);
               int hitPosX = indentLevel * DefaultIndent;
               if (NumLockedColumns == 0)
                  hitPosX -= HScrollBar.Value;

               if (ShowPlusMinus || ShowLines)
               {
                  if (ShowPlusMinus && HasChildElements(rowElement))
                  {
                     // The plus/minus box is 9 pixels square. Example: level 2 with an indent of
                     // 15 and no scrolling puts hitPosX at 30, so the box covers x from just past
                     // 36 to 45.
                     Point plusMinusPt = new Point(hitPosX + 6, rectTop + (rowHeight - 9) / 2);
                     if (posX > plusMinusPt.X && posX <= plusMinusPt.X + 9 && ptClient.Y > plusMinusPt.Y && ptClient.Y <= plusMinusPt.Y + 9)
                        hitState = RowHitState.PlusMinus;
                  }
                  // Lines or the plus/minus glyph take 13 pixels before the checkbox.
                  hitPosX += 13;
               }

               if (hitState == RowHitState.Nothing && CheckBoxes)
               {
                  // The checkbox is 13 pixels square; continuing the example, hitPosX 43 makes it
                  // cover x from just past 49 to 62.
                  Point checkBoxPt = new Point(hitPosX + 6, rectTop + (rowHeight - 13) / 2 - 1);
                  if (posX > checkBoxPt.X && posX <= checkBoxPt.X + 13 && ptClient.Y > checkBoxPt.Y && ptClient.Y <= checkBoxPt.Y + 13)
                     hitState = RowHitState.CheckBox;
               }
            }

            if (hitState == RowHitState.Nothing)
               hitState = RowHitState.Row;
         }
         return (rowElement);
      }

      /// <summary>
      /// Expands the ancestors of an element and scrolls so that its row is visible.
      /// </summary>
      public bool EnsureVisible(object element)
      {
         // Returns false when there are no rows or the element is null; otherwise the ancestors
         // are expanded first so the element gets a row.
         if (GetRows().Count == 0 || element == null)
            return (false);

         object parent = contentProvider.GetParent(element);
         while (parent != null)
         {
            SetExpanded(parent, true);
            parent = contentProvider.GetParent(parent);
         }

         // After expanding, the element may still have no row, for example when a root is not in
         // the current input; false is then returned.
         if (GetRowsElementMap().ContainsKey(element))
         {
            // The scroll range is brought up to date first, since expanding ancestors may have
            // added rows.
            UpdateScrollbars();

            int rowNum = GetRowsElementMap()[element];
            // A row above the view becomes the new top row.
            if (rowNum < vScrollBar.Value)
               vScrollBar.Value = rowNum;
            else
            {
               Rectangle rowsRect = RowsAreaRectangle;
               // A row below the last fully visible row causes a scroll upward from the row,
               // summing heights to choose a top row that leaves the element near the bottom,
               // clamped to the scroll range.
               IDictionary<int, Rectangle> rowRects = GetVisibleRowRects();
               if (rowRects.Count > 0)
               {
                  // Find the last row that is fully visible.
                  int lastFullRow = -1;
                  foreach (KeyValuePair<int, Rectangle> pair in rowRects)
                  {
                     if (pair.Value.Bottom <= rowsRect.Bottom)
                        lastFullRow = Math.Max(lastFullRow, pair.Key);
                  }

                  if (rowNum > lastFullRow && lastFullRow > 0)
                  {
                     int totalHeight = rowDataRenderer.RowHeight(visibleRowElements[rowNum]);
                     while (totalHeight < rowsRect.Height && rowNum >= 0)
                     {
                        totalHeight += rowDataRenderer.RowHeight(visibleRowElements[rowNum]);
                        if (totalHeight < rowsRect.Height)
                           rowNum--;
                     }
                     vScrollBar.Value = Math.Max(vScrollBar.Minimum, Math.Min(vScrollBar.Maximum, rowNum));
                  }
               }
            }
            return (true);
         }
         return (false);
      }

      /// <summary>
      /// Finds the element to select once the given element has been deleted.
      /// </summary>
      public object FindNextSelectedAfterDelete(object element)
      {
         // Picks what to select after an element is removed: the next sibling; for the last
         // sibling, the previous one; for an only child, its parent, or the nearest higher
         // ancestor whose children number at least two. Example: among siblings [A, B, C],
         // removing B gives C and removing C gives B.
         object nextSelected = null;

         object parent = ContentProvider.GetParent(element);
         IList siblings;
         if (parent != null)
            siblings = ContentProvider.GetChildren(parent);
         else
            siblings = ContentProvider.GetElements(RowData);

         if (siblings != null && siblings.Count > 0)
         {
            // An element not found in its sibling list gives index -1, which selects the first
            // sibling.
            int index = siblings.IndexOf(element);
            if (index == siblings.Count - 1)
            {
               if (index > 0)
                  nextSelected = siblings[index - 1];
               else
               {
                  nextSelected = parent;
                  while (parent != null && siblings.Count < 2)
                  {
                     parent = ContentProvider.GetParent(parent);
                     if (parent != null)
                     {
                        siblings = ContentProvider.GetChildren(parent);
                        if (siblings.Count >= 2)
                           nextSelected = parent;
                     }
                     else
                        siblings = ContentProvider.GetElements(RowData);
                  }
               }
            }
            else
               nextSelected = siblings[index + 1];
         }
         return (nextSelected);
      }

      /// <summary>
      /// Copies the text of the visible rows to the clipboard, columns separated by the delimiter.
      /// </summary>
      public void CopyTextToClipboard(bool bColumnHeadings, string delimiter)
      {
         // Produces one line per visible row with cells separated by the delimiter, optionally
         // preceded by the column captions. Every column is included, visible or not.
         if (columns.Count == 0)
            return;

         StringBuilder text = new StringBuilder();
         if (bColumnHeadings)
         {
            text.Append(columns[0].Text);
            for (int i = 1; i < columns.Count; ++i)
               text.Append(delimiter + columns[i].Text);
            text.Append(Environment.NewLine);
         }

         // When the label provider also implements IClipboardTextProvider, that interface supplies
         // every column except the first, which always uses the label provider's GetText.
         if (labelProvider is IClipboardTextProvider)
         {
            IClipboardTextProvider clipboardTextProvider = (IClipboardTextProvider)labelProvider;
            foreach (object row in GetRows())
            {
               text.Append(labelProvider.GetText(row, columns[0]));
               for (int i = 1; i < columns.Count; ++i)
                  text.Append(delimiter + clipboardTextProvider.GetText(row, columns[i]));
               text.Append(Environment.NewLine);
            }
         }
         else
         {
            foreach (object row in GetRows())
            {
               text.Append(labelProvider.GetText(row, columns[0]));
               for (int i = 1; i < columns.Count; ++i)
                  text.Append(delimiter + labelProvider.GetText(row, columns[i]));
               text.Append(Environment.NewLine);
            }
         }

         // Nothing is placed on the clipboard when there is no text.
         if (text.Length > 0)
            Clipboard.SetText(text.ToString());
      }
      #endregion

      #region Overrides
      protected override void OnMouseWheel(MouseEventArgs e)
      {
         // Scrolls three rows per 120-unit wheel step, in integer arithmetic: Delta -240 gives -6,
         // moving the top row down by six, and Delta 40 gives 1.
         int rowsDelta = 3 * e.Delta / 120;
         base.OnMouseWheel(e);

         int newValue = Math.Max(VScrollBar.Minimum, Math.Min(VScrollBar.Maximum, VScrollBar.Value - rowsDelta));
         if (newValue != VScrollBar.Value)
            VScrollBar.Value = newValue;
      }

      protected override void OnFontChanged(EventArgs e)
      {
         base.OnFontChanged(e);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         // Painting is skipped entirely between BeginUpdate and EndUpdate.
         if (!bRedraw)
            return;

         base.OnPaint(e);
         // The bars are laid out before drawing because the rows area and the header offset depend
         // on them.
         UpdateScrollbars();

         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);
         Point[] borderPoints = ControlBorder.GetBorderPoints(ClientRectangle, border);
         GraphicsPath clipPath = null;
         try
         {
            // With a shaped border, all drawing is clipped to the border's polygon.
            if (borderPoints.Length > 0)
            {
               clipPath = new GraphicsPath();
               clipPath.AddPolygon(borderPoints);
               e.Graphics.SetClip(clipPath);
            }

            // The shadowing backColor field is used here, so a Transparent value leaves whatever
            // the parent painted.
            if (backColor != Color.Transparent)
            {
               using (Brush backBrush = new SolidBrush(backColor))
                  e.Graphics.FillRectangle(backBrush, ClientRectangle);
            }

            // Shade the area left of the horizontal scroll bar (under the locked columns).
            if (hScrollBar.Visible && hScrollBar.Width < rect.Width)
            {
               using (Pen linePen = new Pen(Color.FromArgb(100, Color.Black)))
                  e.Graphics.DrawLine(linePen, rect.Left, hScrollBar.Top, rect.Right, hScrollBar.Top);

               using (Brush shadeBrush = new SolidBrush(Color.FromArgb(20, Color.Black)))
                  e.Graphics.FillRectangle(shadeBrush, rect.Left, hScrollBar.Top + 1, rect.Width, hScrollBar.Height - 1);
            }

            // Clip out the horizontal scroll bar area before drawing the rows.
            if (borderPoints.Length > 0)
            {
               // The polygon is flattened above the horizontal bar by capping every point's Y, so
               // rows cannot draw over the bar.
               if (hScrollBar.Visible && hScrollBar.Height > 0)
               {
                  int maxY = rect.Bottom - hScrollBar.Height;
                  for (int i = 0; i < borderPoints.Length; ++i)
                     borderPoints[i].Y = Math.Min(borderPoints[i].Y, maxY);
               }
               // The first path is disposed before being replaced; the finally block disposes the
               // second one.
               clipPath.Dispose();
               clipPath = new GraphicsPath();
               clipPath.AddPolygon(borderPoints);
               e.Graphics.SetClip(clipPath);
            }
            else if (hScrollBar.Visible && hScrollBar.Height > 0)
               e.Graphics.SetClip(new Rectangle(0, 0, Width, Height - hScrollBar.Height));

            // e.ClipRectangle lets the renderer skip rows and columns outside the area being
            // repainted.
            DrawControl(e.Graphics, e.ClipRectangle, rect);
         }
         finally
         {
            if (clipPath != null)
               clipPath.Dispose();
            // The clip is reset so that the border below is drawn outside the clip polygon.
            e.Graphics.SetClip(ClientRectangle);
         }

         ControlBorder.DrawBorder(e.Graphics, ClientRectangle, border, ControlBorder.BorderColor(theme), Color.Transparent);
      }

      protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
      {
         // Without Alt, arrow keys are marked as input keys so they reach OnKeyDown instead of
         // moving focus to another control.
         if ((e.Modifiers & Keys.Alt) == 0)
         {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
               e.IsInputKey = true;
               return;
            }
         }
         base.OnPreviewKeyDown(e);
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);

         // Keys already handled by an earlier handler, a disabled control, an empty tree and Alt
         // combinations are ignored.
         if (e.Handled || !Enabled || GetRows().Count == 0 || e.Alt)
            return;

         Keys keyCode = e.KeyCode;

         // Right moves down when nothing is selected or the selection is already expanded.
         if (keyCode == Keys.Right)
         {
            // Right moves down when nothing is selected or the selection is already expanded with
            // children; otherwise it expands the selection further below.
            if (lastSelectedElement == null || HasChildElements(lastSelectedElement) && IsExpanded(lastSelectedElement))
               keyCode = Keys.Down;
         }

         // Left moves up when nothing is selected.
         if (keyCode == Keys.Left && lastSelectedElement == null)
            keyCode = Keys.Up;

         // These four keys select a row directly, without BeforeSelectedChange.
         switch (keyCode)
         {
            case Keys.Home:
               SetSelectedRowNum(0);
               return;

            case Keys.End:
               SetSelectedRowNum(GetRows().Count - 1);
               return;

            case Keys.PageUp:
               DoPageUp();
               return;

            case Keys.PageDown:
               DoPageDown();
               return;
         }

         if (keyCode == Keys.Up || keyCode == Keys.Down)
         {
            int rowNum = -1;
            // A selected element hidden under collapsed ancestors is made visible first, so the
            // move starts from its row; with no selection the row stays -1.
            if (lastSelectedElement != null)
            {
               // Make sure the selected element is visible.
               if (!GetRowsElementMap().ContainsKey(lastSelectedElement))
               {
                  object parent = contentProvider.GetParent(lastSelectedElement);
                  while (parent != null)
                  {
                     SetExpanded(parent, true);
                     parent = contentProvider.GetParent(parent);
                  }
               }

               if (GetRowsElementMap().ContainsKey(lastSelectedElement))
                  rowNum = GetRowsElementMap()[lastSelectedElement];
            }

            // Move to the next row that the listeners allow to be selected.
            BeforeSelectedChangeEventArgs args = new BeforeSelectedChangeEventArgs(null);
            // Up steps back one row and offers each row in turn to BeforeSelectedChange; a handler
            // that empties Selected skips that row. If every row up to the first is rejected, the
            // selection stays as it was.
            if (keyCode == Keys.Up)
            {
               if (rowNum > 0)
                  rowNum--;
               else
                  rowNum = 0;

               for (; rowNum >= 0; --rowNum)
               {
                  args.Selected = new object[] { GetRows()[rowNum] };
                  FireBeforeSelectedChange(args);
                  if (args.Selected != null && args.Selected.Count > 0)
                     break;
               }
            }
            else
            {
               // Down moves the same way toward the end; with nothing selected, -1 becomes 0, so
               // the first row is offered first.
               if (rowNum < GetRows().Count - 1)
                  rowNum++;
               else
                  rowNum = GetRows().Count - 1;

               for (; rowNum <= GetRows().Count - 1; ++rowNum)
               {
                  args.Selected = new object[] { GetRows()[rowNum] };
                  FireBeforeSelectedChange(args);
                  if (args.Selected != null && args.Selected.Count > 0)
                     break;
               }
            }

            if (args.Selected != null && args.Selected.Count > 0)
            {
               object newSelected = args.Selected[0];
               // A handler may substitute another element; the first entry it leaves is the one
               // that gets selected.
               if (newSelected != lastSelectedElement)
               {
                  Selected = new object[] { newSelected };
                  EnsureVisible(newSelected);
               }
            }
         }
         else if (keyCode == Keys.Right)
         {
            // Right on a collapsed element with children expands it.
            if (contentProvider.HasChildren(lastSelectedElement) && !IsExpanded(lastSelectedElement))
               SetExpanded(lastSelectedElement, true);
         }
         else if (keyCode == Keys.Left)
         {
            // Left collapses an expanded element; on a collapsed one it moves the selection to its
            // parent, subject to BeforeSelectedChange.
            if (IsExpanded(lastSelectedElement))
               SetExpanded(lastSelectedElement, false);
            else
            {
               // Move the selection to the parent.
               object parent = contentProvider.GetParent(lastSelectedElement);
               if (parent != null)
               {
                  BeforeSelectedChangeEventArgs parentArgs = new BeforeSelectedChangeEventArgs(new object[] { parent });
                  FireBeforeSelectedChange(parentArgs);
                  if (parentArgs.Selected != null && parentArgs.Selected.Count > 0)
                  {
                     Selected = new object[] { parentArgs.Selected[0] };
                     EnsureVisible(parentArgs.Selected[0]);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Space is handled on key release and toggles the checkbox of lastSelectedElement; an
      /// Indeterminate box becomes Checked.
      /// </summary>
      protected override void OnKeyUp(KeyEventArgs e)
      {
         bool bHandled = false;
         if (!Enabled || GetRows().Count == 0)
         {
            base.OnKeyUp(e);
            return;
         }

         // Space toggles the checkbox of the selected element.
         if (e.KeyCode == Keys.Space && lastSelectedElement != null)
         {
            CheckState checkState = ElementCheckState(lastSelectedElement);
            if (checkState == CheckState.Checked)
               SetCheckedAndNotify(lastSelectedElement, false);
            else
               SetCheckedAndNotify(lastSelectedElement, true);
            bHandled = true;
         }

         if (!bHandled)
            base.OnKeyUp(e);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);

         // Control.MouseButtons is the live button state, not e.Button, so several buttons can be
         // pressed together.
         if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
         {
            Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);
            // The header gets the click first; a click anywhere inside the header band is consumed
            // there and never selects a row.
            bool bHandled = columns.OnMouseDown(e, rect);
            if (bHandled)
               return;

            // A disabled control still lets the header react, but rows do not.
            if (!Enabled)
               return;
         }

         RowHitState hitState;
         object element = RowHitTest(e.Location, out hitState);

         if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
         {
            if (element != null && hitState == RowHitState.PlusMinus)
            {
               bool bHasNewChildren = false;
               IList children = null;
               // Only expanding a node that produces new children needs the extra scrolling below,
               // so only that case turns painting off.
               if (contentProvider != null && !IsExpanded(element) && HasChildElements(element))
               {
                  children = contentProvider.GetChildren(element);
                  bHasNewChildren = children != null && children.Count > 0;
               }

               // True only when this handler turned painting off itself, so it does not re-enable
               // painting suspended by an outer caller.
               bool bRedrawOld = bHasNewChildren && bRedraw;
               try
               {
                  if (bHasNewChildren)
                     BeginUpdate();

                  SetExpanded(element, !IsExpanded(element));

                  // Show as many of the new children as possible, keeping the element itself in view.
                  if (bHasNewChildren)
                  {
                     // Scrolling to the last new child and then back to the element shows as many
                     // of the new children as fit while keeping the element in view.
                     EnsureVisible(children[children.Count - 1]);
                     EnsureVisible(element);
                  }
               }
               finally
               {
                  if (bRedrawOld)
                     EndUpdate();
               }
               return;
            }

            // A checkbox click toggles between Checked and Unchecked, with Indeterminate becoming
            // Checked, and does not change the selection.
            if (element != null && hitState == RowHitState.CheckBox)
            {
               CheckState checkState = ElementCheckState(element);
               if (checkState == CheckState.Checked)
                  SetCheckedAndNotify(element, false);
               else
                  SetCheckedAndNotify(element, true);
               return;
            }
         }

         // A right click on a selected row keeps the current selection.
         if ((Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right)
         {
            // A right click on empty space or on a selected row leaves the selection for a context
            // menu; on an unselected row it selects that row.
            if (element == null || selectedRowElements.Contains(element))
               return;
         }

         IList newSelected;
         bool bShift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
         // simpleMultiSelect makes every click behave as if Ctrl were held.
         bool bToggle = (Control.ModifierKeys & Keys.Control) == Keys.Control || simpleMultiSelect;
         // Multi-selection applies when MultiSelect is on and either toggling, or Shift is held
         // with a visible anchor other than the clicked row; toggling wins when both are true.
         if (element != null && MultiSelect && (bShift && firstSelectedElement != null && element != firstSelectedElement && GetRowsElementMap().ContainsKey(firstSelectedElement) || bToggle))
         {
            if (bToggle)
            {
               newSelected = new ArrayList(selectedRowElements.Keys);

               // Keep the first selected element at the front.
               if (newSelected.IndexOf(firstSelectedElement) > 0)
               {
                  // Moving the anchor to the front keeps it as firstSelectedElement after the
                  // Selected setter walks the list.
                  newSelected.Remove(firstSelectedElement);
                  newSelected.Insert(0, firstSelectedElement);
               }

               if (selectedRowElements.Contains(element))
                  newSelected.Remove(element);
               else
                  newSelected.Add(element);
            }
            else
            {
               // Select the range from the first selected element to this one.
               newSelected = new ArrayList();
               // The range runs from the anchor toward the clicked row, keeping the anchor first.
               // Example: anchor at row 5 and click on row 2 gives rows 5, 4, 3, 2.
               int firstRowNum = GetRowsElementMap()[firstSelectedElement];
               int rowNum = GetRowsElementMap()[element];
               if (firstRowNum < rowNum)
               {
                  for (int i = firstRowNum; i <= rowNum; ++i)
                     newSelected.Add(GetRows()[i]);
               }
               else
               {
                  for (int i = firstRowNum; i >= rowNum; --i)
                     newSelected.Add(GetRows()[i]);
               }
            }
         }
         else if (element != null)
            newSelected = new object[] { element };
         else
            return;

         BeforeSelectedChangeEventArgs args = new BeforeSelectedChangeEventArgs(newSelected);
         FireBeforeSelectedChange(args);
         // The handler's list is applied even if null or empty, which clears the selection.
         Selected = args.Selected;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         base.OnMouseUp(e);

         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);
         columns.OnMouseUp(e, rect);
         // Ends any column drag and restores the normal cursor.
         SetOverrideCursor(null);
      }

      protected override void OnMouseDoubleClick(MouseEventArgs e)
      {
         // Relies on the mouse down of the double click having already selected the row; if it has
         // children, its expansion toggles and the base event is not raised.
         if (lastSelectedElement != null && HasChildElements(lastSelectedElement))
         {
            SetExpanded(lastSelectedElement, !IsExpanded(lastSelectedElement));
            return;
         }
         base.OnMouseDoubleClick(e);
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);

         Rectangle rect = ControlBorder.GetClientRectangle(ClientRectangle, border);
         columns.OnMouseMove(e, rect);

         // Only the previous and the new hotlight rows are repainted, not the whole control.
         if (rowHotlightMouse)
         {
            RowHitState hitState;
            object element = RowHitTest(e.Location, out hitState);
            if (element != hotlightRowElement)
            {
               object oldHotlight = hotlightRowElement;
               hotlightRowElement = element;
               InvalidateRows(new object[] { oldHotlight, element });
            }
         }
      }

      protected override void OnMouseLeave(EventArgs e)
      {
         base.OnMouseLeave(e);

         // The header cursor and the hotlight both end when the pointer leaves the control.
         SetOverrideCursor(null);
         if (hotlightRowElement != null)
         {
            object oldHotlight = hotlightRowElement;
            hotlightRowElement = null;
            InvalidateRows(new object[] { oldHotlight });
         }
      }
      #endregion

      #region Protected methods
      /// <summary>
      /// Also true when child and parent are the same element, since the walk starts at child
      /// itself.
      /// </summary>
      protected bool IsDecendantOf(object parent, object child)
      {
         object element = child;
         while (element != null)
         {
            if (element == parent)
               return (true);
            element = contentProvider.GetParent(element);
         }
         return (false);
      }
      #endregion

      #region Enums
      /// <summary>
      /// Hit test enumeration to identify what was just selected.
      /// <see cref="TreeList.RowHitTest"/>
      /// </summary>
      public enum RowHitState
      {
         /// <summary>
         /// Row is numerically PlusMinus and CheckBox combined, so these values are compared with
         /// equality, not as flags.
         /// </summary>
         Nothing = 0x0000,
         PlusMinus = 0x0001,
         CheckBox = 0x0002,
         Row = 0x0003,
      }

      public enum HeaderRows
      {
         None = 0x0000,
         One = 0x0001,
         Two = 0x0002,
         Three = 0x0003,
         /// <summary>
         /// Auto sizes the header to the tallest wrapped column caption, up to three lines; Custom
         /// uses HeaderRowHeight.
         /// </summary>
         Auto = 0x0004,
         Custom = 0x0005,
      }
      #endregion

      /// <summary>
      /// Draw state for rows.  Its not an enum because we will support 
      /// drawing multiple states at one time.
      /// </summary>
      public class DrawItemState
      {
         #region Variables
         /// <summary>
         /// A combination of DrawItemStateBits, so one row can be both selected and hotlit.
         /// </summary>
         DrawItemStateBits bits;
         #endregion

         #region Constructor
         public DrawItemState(DrawItemStateBits bits)
         {
            this.bits = bits;
         }
         #endregion

         #region Methods
         public bool Selected
         {
            get { return (bits & DrawItemStateBits.Selected) == DrawItemStateBits.Selected; }
         }
         public bool Disabled
         {
            get { return (bits & DrawItemStateBits.Disabled) == DrawItemStateBits.Disabled; }
         }

         public bool Focus
         {
            get { return (bits & DrawItemStateBits.Focus) == DrawItemStateBits.Focus; }
         }

         public bool Hotlight
         {
            get { return (bits & DrawItemStateBits.Hotlight) == DrawItemStateBits.Hotlight; }
         }

         /// <summary>
         /// Bit values for the draw item.
         /// </summary>
         public enum DrawItemStateBits
         {
            /// <summary>
            /// Normal painting.
            /// </summary>
            Default = 0x0000,

            /// <summary>
            /// The row is selected.
            /// </summary>
            Selected = 0x0001,

            /// <summary>
            /// The item is disabled.
            /// </summary>
            Disabled = 0x0002,

            /// <summary>
            /// If the current row has the input focus.
            /// </summary>
            Focus = 0x0004,

            /// <summary>
            /// The mouse is over the row.
            /// </summary>
            Hotlight = 0x0008,
         }
         #endregion
      }

      #region ColumnsImpl
      /// <summary>
      /// Holds the columns and everything about the header: its height, drawing, locked columns,
      /// and the mouse handling for clicks and edge dragging. Drawing and hit testing walk the
      /// visible columns in the same order with the same scroll offset, so they agree on where each
      /// column is.
      /// </summary>
      private class ColumnsImpl : ObservableCollection<Column>
      {
         #region Private Members
         private TreeList tree;
         internal Color HeaderColor = Color.FromKnownColor(KnownColor.Control);
         internal Color HeaderTextColor = Color.Black;
         internal Color BorderColor = Color.Gray;
         /// <summary>
         /// Auto by default, so the header height follows the captions until set otherwise.
         /// </summary>
         private HeaderRows numHeaderRows = HeaderRows.Auto;
         /// <summary>
         /// The header height used in Custom mode.
         /// </summary>
         private int headerHeight = 21;
         private int numLockedColumns = 0;
         /// <summary>
         /// Non-null only while a column edge is being dragged.
         /// </summary>
         private ColumnResizeInfo resizeInfo;
         #endregion

         #region Private classes
         private class ColumnResizeInfo
         {
            public Column Column;
            public Point MouseDown;
            public int StartWidth;
            public ColumnResizeInfo(Column column, Point mouseDown)
            {
               Column = column;
               MouseDown = mouseDown;
               // The width at the start of the drag; each move computes the new width from this
               // and the total mouse movement, so rounding does not accumulate.
               StartWidth = column.Width;
            }
         }
         #endregion

         #region Internal methods
         internal ColumnsImpl(TreeList tree)
         {
            this.tree = tree;
         }

         internal int NumLockedColumns
         {
            get { return (numLockedColumns); }
            set
            {
               // Clamped against all columns, hidden ones included. Example: with 3 columns, 5
               // becomes 3 and -1 becomes 0.
               value = Math.Max(0, Math.Min(value, Count));
               if (numLockedColumns != value)
               {
                  numLockedColumns = value;
                  Invalidate();
               }
            }
         }

         internal int Width
         {
            get
            {
               int totalWidth = 0;
               foreach (Column col in this)
                  if (col.Visible)
                     totalWidth += col.Width;
               return (totalWidth);
            }
         }

         internal void DrawColumns(Graphics graphics, Rectangle drawRect)
         {
            int headerHeight = DisplayHeaderHeight;
            // Nothing is drawn for a zero-height header (HeaderRows.None) or an empty area.
            if (headerHeight == 0)
               return;

            Rectangle colBackgroundRect = new Rectangle(drawRect.Left, drawRect.Top, drawRect.Width, headerHeight);
            if (colBackgroundRect.Width <= 0 || colBackgroundRect.Height <= 0)
               return;

            using (Brush backgroundBrush = new SolidBrush(HeaderColor))
               graphics.FillRectangle(backgroundBrush, colBackgroundRect);
            VisualEffects.DrawShiny(graphics, colBackgroundRect);

            using (Brush textBrush = new SolidBrush(HeaderTextColor))
            {
               using (Pen borderPen = new Pen(Color.FromArgb(100, HeaderTextColor)))
               {
                  int posX = 0;
                  // Locked columns are drawn first and unscrolled; once they are done, the band
                  // they cover is excluded from the clip so scrolled headers slide underneath
                  // them.
                  bool bLockedColumnsDrawn = NumLockedColumns == 0;
                  Region savedClip = null;
                  int columnDrawn = 0;
                  for (int i = 0; i < Count; ++i)
                  {
                     Column column = this[i];
                     if (column.Visible)
                     {
                        if (columnDrawn >= NumLockedColumns && !bLockedColumnsDrawn)
                        {
                           bLockedColumnsDrawn = true;

                           savedClip = graphics.Clip.Clone();

                           // At this point posX is the total width of the locked columns; the
                           // extra pixel also keeps their right edge line.
                           int clipWidth = posX + 1;
                           int clipPosX = !IsRightToLeft
                              ? drawRect.Left 
                              : drawRect.Right - clipWidth;

                           graphics.SetClip(new Rectangle(clipPosX, drawRect.Top, clipWidth, drawRect.Height), CombineMode.Exclude);
                        }

                        StringFormat strFormat = new StringFormat();
                        strFormat.Trimming = StringTrimming.EllipsisCharacter;
                        strFormat.Alignment = StringAlignment.Near;
                        if (IsRightToLeft)
                           strFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;

                        // Caption text is inset by Column.Padding on both sides.
                        int drawRectWidth = column.Width - Column.Padding.Width*2;
                        int drawRectPosX = !IsRightToLeft
                           ? drawRect.Left + posX + Column.Padding.Width 
                           : drawRect.Right - posX - drawRectWidth - Column.Padding.Width;

                        // Offset it if needed
                        if (columnDrawn >= NumLockedColumns)
                        {   
                           // Columns past the locked ones move by the horizontal scroll position,
                           // in the direction that matches the layout.
                           if (!IsRightToLeft)
                              drawRectPosX -= HScrollBarPos;
                           else
                              drawRectPosX += HScrollBarPos;
                        }

                        // The caption's height when wrapped to the column width, limited to the
                        // header's inner height, so the text can be centred vertically.
                        int cellFontHeight = Math.Min(headerHeight - Column.Padding.Height*2, graphics.MeasureString(column.Text, Font, drawRectWidth).ToSize().Height);

                        // A single column uses the full header width.
                        if (Count == 1)
                           drawRectWidth = Math.Max(drawRectWidth, drawRect.Width - Column.Padding.Width*2);

                        Rectangle colDrawRect = new Rectangle(
                           drawRectPosX,
                           (colBackgroundRect.Height - cellFontHeight) / 2,
                           drawRectWidth,
                           cellFontHeight);

                        Rectangle colTextRect = new Rectangle(colDrawRect.Location, colDrawRect.Size);
                        // The sorted column gives up 5 pixels of text width for the arrow, taken
                        // from the side where the arrow is drawn.
                        if (tree.sortColumnId == column.Id)
                        {
                           colTextRect.Width -= 5;
                           if (IsRightToLeft)
                              colTextRect.X += 5;
                        }
                        graphics.DrawString(column.Text, Font, textBrush, colTextRect, strFormat);

                        // Draw the sort icon if needed.
                        if (tree.sortColumnId == column.Id)
                        {
                           int arrowPosX = !IsRightToLeft ? colTextRect.Right : colTextRect.Left - 6;
                           // Up arrow, so its ascending order.
                           Point[] arrowUp;
                           // Ascending draws a triangle pointing up, descending one pointing down,
                           // both centred on the header height.
                           if (tree.sortAscending)
                           {
                              int arrowPosY = colBackgroundRect.Height / 2 + 3;

                              arrowUp = new Point[]
                              {
                                new Point(arrowPosX - 1, arrowPosY),
                                new Point(arrowPosX + 8, arrowPosY),
                                new Point(arrowPosX + 3, arrowPosY - 5),
                                new Point(arrowPosX - 1, arrowPosY),
                              };
                           }
                           // Down arrow, so its descending order.
                           else
                           {
                              int arrowPosY = colBackgroundRect.Height / 2 - 1;
                              arrowUp = new Point[]
                              {
                                new Point(arrowPosX, arrowPosY),
                                new Point(arrowPosX + 7, arrowPosY),
                                new Point(arrowPosX + 3, arrowPosY + 4),
                                new Point(arrowPosX, arrowPosY),
                              };
                           }
                           using (Brush arrowBrush = new SolidBrush(Color.FromArgb(160, HeaderTextColor)))
                              graphics.FillPolygon(arrowBrush, arrowUp);
                        }

                        // Draw vertical bar
                        if (Count > 1)
                        {
                           // The separator is drawn at the column's outer edge, past the padding,
                           // on the right or on the left in right-to-left layout.
                           int posYRight = !IsRightToLeft ? colDrawRect.Right + Column.Padding.Width : colDrawRect.Left - Column.Padding.Width;
                           graphics.DrawLine(borderPen, posYRight, drawRect.Top, posYRight, headerHeight);
                        }

                        posX += column.Width;
                        ++columnDrawn;
                     }
                  }
                  // Puts back the clip that was in place before the locked columns were excluded.
                  if (savedClip != null)
                     graphics.SetClip(savedClip, CombineMode.Replace);

                  // Draw horizontal bottom line
                  graphics.DrawLine(borderPen, drawRect.Left, headerHeight, drawRect.Right, headerHeight);
               }
            }
         }

         internal bool OnMouseDown(MouseEventArgs e, Rectangle drawRect)
         {
            if (Count == 0)
               return (false);

            // In right-to-left layout x is measured from the right edge, matching how the columns
            // are laid out.
            int posX = !IsRightToLeft ? e.Location.X : tree.ClientRectangle.Width - e.Location.X;

            if (posX >= drawRect.Left && posX <= drawRect.Right)
            {
               Point mousePt = e.Location;
               if (mousePt.Y >= drawRect.Top)
               {
                  Point ptTemp = e.Location;
                  if (ptTemp.Y <= drawRect.Top + DisplayHeaderHeight)
                  {
                     // A press near a column edge starts a drag and captures the mouse; with only
                     // one column, edges cannot be dragged.
                     Column hitTestColumn = HitTestResize(drawRect, e.Location);
                     if (hitTestColumn != null && Count > 1)
                     {
                        // The stored start point uses the mirrored x so that OnMouseMove, which
                        // mirrors too, gets the right direction.
                        resizeInfo = new ColumnResizeInfo(hitTestColumn, new Point(posX, e.Location.Y));

                        // Starts off a capture which is used to hide the cursor temporarily
                        tree.Capture = true;
                        return (true);
                     }

                     hitTestColumn = HitTestColumn(drawRect, e.Location);
                     if (hitTestColumn != null && hitTestColumn.CanSelect && Count > 1)
                     {
                        if(tree.ColumnClicked != null)
                           tree.ColumnClicked(tree, new ColumnEventArgs(hitTestColumn));
                     }
                     // Any press inside the header band is reported as handled, even away from
                     // columns, so the row code ignores it.
                     return (true);
                  }
               }
            }
            return (false);
         }

         /// <summary>
         /// Capture is on only during an edge drag, so releasing it here ends the drag.
         /// </summary>
         internal bool OnMouseUp(MouseEventArgs e, Rectangle drawRect)
         {
            if (tree.Capture)
            {
               tree.Capture = false;
               resizeInfo = null;
               return (true);
            }
            return (false);
         }

         internal bool OnMouseMove(MouseEventArgs e, Rectangle drawRect)
         {
            if (Count == 0)
               return (false);

            // Without capture, the cursor only reflects what is under it: a resize arrow near an
            // edge, a hand over a selectable header, otherwise the default.
            if (!tree.Capture)
            {
               // Hit Test for column resize
               Point screenPoint = tree.PointToClient(Control.MousePosition);
               // Uses the live cursor position rather than the event's location.
               if (HitTestResize(drawRect, screenPoint) != null && Count > 1)
               {
                  tree.SetOverrideCursor(Cursors.SizeWE);
                  return (true);
               }
               else
               {
                  Column hitTestColumn = HitTestColumn(drawRect, screenPoint);
                  if (hitTestColumn != null && hitTestColumn.CanSelect)
                  {
                     tree.SetOverrideCursor(Cursors.Hand);
                     return (true);
                  }
                  else
                     tree.SetOverrideCursor(null);
               }
            }
            // Do the column resize drag
            else
            {
               if (resizeInfo != null)
               {
                  int posX = tree.PointToClient(Control.MousePosition).X;
                  posX = !IsRightToLeft ? posX : tree.ClientRectangle.Width - posX;

                  // Width follows the mouse from the drag start and never drops below 20 pixels.
                  // Example: start width 80 and press at x 200; at x 170 the width is 50, and at x
                  // 130 the result 10 is raised to 20.
                  int newWidth = Math.Max(20, resizeInfo.StartWidth + (posX - resizeInfo.MouseDown.X));
                  resizeInfo.Column.Width = newWidth;

                  if (tree.ColumnResized != null)
                     tree.ColumnResized(tree, new ColumnEventArgs(resizeInfo.Column));
               }
            }
            return (false);
         }

         #endregion

         #region Private methods
         internal int DisplayHeaderHeight
         {
            get
            {
               // Fixed row counts add Column.Padding above and below. Example: a 13-pixel font and
               // padding 3 give 19 for One, 32 for Two and 45 for Three.
               switch (numHeaderRows)
               {
                  case HeaderRows.None:
                     return (0);

                  case HeaderRows.One:
                     return (Font.Height + Column.Padding.Height * 2);

                  case HeaderRows.Two:
                     return (Font.Height * 2 + Column.Padding.Height * 2);

                  case HeaderRows.Three:
                     return (Font.Height * 3 + Column.Padding.Height * 2);

                  // Auto measures every caption each time the height is asked for.
                  case HeaderRows.Auto:
                     return (CalcFitHeaderHeight());

                  case HeaderRows.Custom:
                  default:
                     return (headerHeight);
               }
            }
         }

         internal HeaderRows NumHeaderRows
         {
            get { return (numHeaderRows); }
            set
            {
               if (numHeaderRows != value)
               {
                  numHeaderRows = value;
                  Invalidate();
               }
            }
         }

         internal int HeaderRowHeight
         {
            get { return (headerHeight); }
            set
            {
               headerHeight = Math.Min(3, headerHeight);
               if(headerHeight != value)
               {
                  headerHeight = value;
                  Invalidate();
               }
            }
         }

         private bool IsRightToLeft
         {
            get { return (tree.RightToLeft == RightToLeft.Yes); }
         }

         private Font Font
         {
            get { return (tree.Font); }
         }

         private int HScrollBarPos
         {
            get { return (tree.HScrollBar.Value); }
         }

         private void Invalidate()
         {
            tree.Invalidate();
         }

         /// <summary>
         /// The tallest caption wrapped to its column width, at least one font line, capped at
         /// three lines. Example: a 13-pixel font and padding 3 cap the result at 45, and a caption
         /// wrapping to 26 pixels gives 32.
         /// </summary>
         private int CalcFitHeaderHeight()
         {
            int fitHeight = (Font.Height*3 + Column.Padding.Height*2);

            int minHeaderHeight = Font.Height;
            if (Count > 0)
            {
               // A Graphics object is created just to measure text and is disposed right after.
               using (Graphics g = tree.CreateGraphics())
               {
                  foreach (Column column in this)
                  {
                     if (column.Visible)
                     {
                        Size cellSize = g.MeasureString(column.Text, Font, column.Width - Column.Padding.Width * 2).ToSize();
                        minHeaderHeight = Math.Max(minHeaderHeight, cellSize.Height);
                     }
                  }
               }
            }
            return (Math.Min(minHeaderHeight + Column.Padding.Height*2, fitHeight));
         }

         /// <summary>
         /// Returns the column whose right edge lies within about three pixels of the mouse in the
         /// header, or null. Edges of scrolled columns that have moved under the locked columns are
         /// skipped.
         /// </summary>
         private Column HitTestResize(Rectangle drawRect, Point ptMouse)
         {
            if(ptMouse.Y < DisplayHeaderHeight)
            {
               int posX = !IsRightToLeft ? ptMouse.X : tree.ClientRectangle.Width - ptMouse.X;

               // Hit test to find the hot column  
               int posStart = drawRect.Left;
               int posStartLocked = posStart;
               int nLockedColumns = 0;
               for (int i = 0; i < Count; ++i)
               {
                  Column column = this[i];
                  if (column.Visible)
                  {
                     bool bIsScrolled = true;

                     posStart += column.Width;
                     int posEnd = posStart;

                     // Locked columns keep their position; all later ones move left by the scroll
                     // position.
                     if (nLockedColumns >= NumLockedColumns) // Not a locked column
                     {
                        posEnd -= HScrollBarPos;
                        bIsScrolled = false;
                     }
                     else // is a Locked column
                     {
                        // Records the right edge of the locked area; a scrolled edge at or left of
                        // it is hidden under the locked columns.
                        posStartLocked = posStart;
                     }

                     // We dont test columns that are scrolled off to the left
                     if (bIsScrolled || posEnd > posStartLocked)
                     {
                        // If it hits within 4 pixels of the end posX of a column,
                        // then its a resize hit.
                        if (posX > posEnd - 4 && posX < posEnd + 4)
                           return (column);
                     }
                     // Counts visible columns seen so far, so only the first NumLockedColumns
                     // visible ones are treated as locked.
                     ++nLockedColumns;
                  }
               }
            }
            return (null);
         }

         /// <summary>
         /// Same walk as HitTestResize, but the hit is strictly inside a column's span instead of
         /// near its edge.
         /// </summary>
         private Column HitTestColumn(Rectangle drawRect, Point ptMouse)
         {
            if(ptMouse.Y < DisplayHeaderHeight)
            {
               int posX = !IsRightToLeft ? ptMouse.X : tree.ClientRectangle.Width - ptMouse.X;

               // Hit test to find the hot column  
               int posStart = drawRect.Left;
               int posStartLocked = posStart;
               int nLockedColumns = 0;
               for (int i = 0; i < Count; ++i)
               {
                  Column column = this[i];
                  if (column.Visible)
                  {
                     bool bIsScrolled = true;

                     posStart += column.Width;
                     int posEnd = posStart;

                     if (nLockedColumns >= NumLockedColumns) // Not a locked column
                     {
                        posEnd -= HScrollBarPos;
                        bIsScrolled = false;
                     }
                     else // is a Locked column
                     {
                        posStartLocked = posStart;
                     }

                     // We dont test columns that are scrolled off to the left
                     if (bIsScrolled || posEnd > posStartLocked)
                     {
                        // If it hits within the start/end posX of a column, then hit.
                        if (posX > posEnd - column.Width && posX < posEnd)
                           return (column);
                     }
                     ++nLockedColumns;
                  }
               }
            }
            return (null);
         }
         #endregion
      }
      #endregion

      #region Default implementations

      #region Default implementation of ILabelProvider
      /// <summary>
      /// Text for a cell comes from the element itself when it is a string, otherwise from the
      /// public property named by the column Id, or from ToString when the column has no Id. It
      /// supplies no images.
      /// </summary>
      public class DefaultLabelProvider : ILabelProvider
      {
         #region Implementation of ILabelProvider
         public virtual Image GetImage(object element, Column column)
         {
            return (null);
         }

         /// <summary>
         /// Returns the string of the cell in the column defined by Column.
         /// </summary>
         /// <param name="element">The element on the row.</param>
         /// <param name="column">The column of the element to return data for.</param>
         public virtual string GetText(object element, Column column)
         {
            if (element == null || column == null)
               return null;

            // A string element shows the same text in every column.
            if (element is string)
               return ((string)element);

            // If there is a field description, then uses reflection to find the element.
            if (column.Id != null && column.Id.Length > 0)
            {
               try
               {
                  // Example: a column with Id "Name" shows the ToString of the element's Name
                  // property, or an empty string when the property is missing or returns null.
                  object propertyValue = InvokePropertyGet(element, column.Id);
                  return ((propertyValue != null) ? propertyValue.ToString() : "");
               }
               catch (Exception exp)
               {
                  // Any reflection failure is written to the trace output and shows as an empty
                  // cell rather than breaking the paint.
                  Trace.WriteLine(exp.Message);
                  return ("");
               }
            }
            else
               return (element.ToString());
         }
         #endregion

         /// <summary>
         /// Determines if the column is the first column or not.
         /// </summary>
         /// <param name="column">Column to determine if it is the first column or not</param>
         public bool IsFirstColumn(Column column)
         {
            // Uses the column's Parent, which is set only once the column has been added to a
            // tree.
            return (column.Parent.Columns.IndexOf(column) == 0);
         }

         #region Private methods
         private object InvokePropertyGet(object theObject, string propertyName)
         {
            // Returns null when there is no public property of that name or it has no public
            // getter.
            PropertyInfo propInfo = theObject.GetType().GetProperty(propertyName);
            if (propInfo == null)
               return (null);

            MethodInfo methodInfo = propInfo.GetGetMethod();
            if (methodInfo == null)
               return (null);

            return (methodInfo.Invoke(theObject, new object[] { }));
         }
         #endregion
      }
      #endregion

      /// <summary>
      /// An optional extra interface for a label provider; CopyTextToClipboard uses it for every
      /// column after the first.
      /// </summary>
      public interface IClipboardTextProvider
      {
         string GetText(object element, Column column);
      }

      public interface ILabelProvider
      {
         Image GetImage(object element, Column column);
         string GetText(object element, Column column);
      }

      /// <summary>
      /// RowHeight must agree with what Draw paints, because scrolling, paging, hit testing and
      /// invalidation all add up these heights themselves.
      /// </summary>
      public interface IRowDataRenderer
      {
         bool RowAlternatingColors { get; set; }
         bool RowSeparatorLines { get; set; }
         int DefaultRowHeight { get; set; }
         Color RowHotlightColor { get; set; }
         Color RowHotlightColorText { get; set; }
         Color RowSelectedColor { get; set; }
         Color RowSelectedColorText { get; set; }

         void Draw(Graphics graphics, Rectangle clipRect, Rectangle rectDraw);
         int RowHeight(object rowElement);
      }

      #region Default implementation of IRowDataRenderer
      /// <summary>
      /// Paints the row backgrounds, separators and cells of the visible rows. Brushes, pens,
      /// styled fonts and row states are created lazily during one Draw call and released in its
      /// finally block.
      /// </summary>
      public class DefaultRowDataRenderer : IRowDataRenderer
      {
         #region Private members
         private TreeList tree;

         /// <summary>
         /// Created on first use within a Draw call and disposed when it ends.
         /// </summary>
         Brush brushCellTextNormal;
         Brush brushCellTextHotlight;
         Brush brushCellTextSelected;

         Pen penLines;

         #region Row Data Rendering
         Color rowSelectedColor = Color.FromKnownColor(KnownColor.Highlight);
         Color rowSelectedColorText = Color.FromKnownColor(KnownColor.HighlightText);
         Color rowHotlightColor = Color.FromArgb(200, Color.FromKnownColor(KnownColor.Highlight));
         Color rowHotlightColorText = Color.FromKnownColor(KnownColor.HighlightText);
         bool rowSeparatorLines = true;
         bool rowAlternatingColors = true;
         /// <summary>
         /// -1 means the height comes from the font, as RowHeight computes.
         /// </summary>
         int defaultRowHeight = -1;
         /// <summary>
         /// Space left between a cell's text and its row edges, horizontally and vertically.
         /// </summary>
         Size defaultCellPadding = new Size(3, 2);
         #endregion

         /// <summary>
         /// Non-regular fonts made during one Draw call, one per style, disposed at its end.
         /// </summary>
         IDictionary<FontStyle, Font> fontsForStyle = new Dictionary<FontStyle, Font>();

         /// <summary>
         /// Draw states cached by row number for one Draw call, so each row's state is computed
         /// once for all its columns.
         /// </summary>
         private IDictionary<int, DrawItemState> rowItemStates = new Dictionary<int, DrawItemState>();
         #endregion

         /// <summary>
         /// Returns whether or not the rows will be color coordinated so they are alternatign
         /// in color.
         /// </summary>
         public bool RowAlternatingColors
         {
            get { return (rowAlternatingColors); }
            set
            {
               if (rowAlternatingColors != value)
               {
                  rowAlternatingColors = value;
                  Invalidate();
               }
            }
         }

         /// <summary>
         /// Whether or not to leave rows separated by dotted horizontal lines.
         /// </summary>
         public bool RowSeparatorLines
         {
            get { return (rowSeparatorLines); }
            set
            {
               if (rowSeparatorLines != value)
               {
                  rowSeparatorLines = value;
                  Invalidate();
               }

            }
         }

         /// <summary>
         /// Sets the height of a row, including its data.  If -1, then height is set to the default font's size.
         /// </summary>
         public int DefaultRowHeight
         {
            get { return (defaultRowHeight); }
            set
            {
               if (defaultRowHeight != value)
               {
                  defaultRowHeight = value;
                  Invalidate();
               }
            }
         }

         /// <summary>
         /// Indicates the normal cell padding (left-right, top-bottom) for all cells in a row.
         /// by default, its Size(3,2).
         /// </summary>
         public Size DefaultCellPadding
         {
            get { return (defaultCellPadding); }
         }

         /// <summary>
         /// The background hotlite color of the row when the hotlite rows are enabled (default).
         /// </summary>
         public Color RowHotlightColor
         {
            // Only the hotlight row is repainted; InvalidateRows skips a null element when no row
            // is hotlit.
            get { return (rowHotlightColor); }
            set
            {
               if (rowHotlightColor != value)
               {
                  rowHotlightColor = value;
                  InvalidateRows(new object[] { tree.hotlightRowElement });
               }
            }
         }

         /// <summary>
         /// The cell foreground text color of the row when the hotlite rows are enabled (default).
         /// </summary>
         public Color RowHotlightColorText
         {
            get { return (rowHotlightColorText); }
            set
            {
               if (rowHotlightColorText != value)
               {
                  rowHotlightColorText = value;
                  InvalidateRows(new object[] { tree.hotlightRowElement });
               }
            }
         }

         /// <summary>
         /// The background selected color of the row when the row is selected(default).
         /// </summary>
         public Color RowSelectedColor
         {
            // Only the selected rows are repainted.
            get { return (rowSelectedColor); }
            set
            {
               if (rowSelectedColor != value)
               {
                  rowSelectedColor = value;
                  InvalidateRows(tree.selectedRowElements.Keys);
               }


            }
         }

         /// <summary>
         /// The cell foreground text color of the row when the row is selected(default).
         /// </summary>
         public Color RowSelectedColorText
         {
            get { return (rowSelectedColorText); }
            set
            {
               if (rowSelectedColorText != value)
               {
                  rowSelectedColorText = value;
                  InvalidateRows(tree.selectedRowElements.Keys);
               }
            }
         }

         #region Implementation of IRowDataRenderer
         /// <summary>
         /// Draws the background of the rows.
         /// </summary>
         public virtual void Draw(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
         {
            // Order matters: backgrounds first, then row fills and separators, then cell text and
            // glyphs on top.
            try
            {
               DrawBackground(graphics, clipRect, rectDraw);
               DrawRowBackground(graphics, clipRect, rectDraw);
               DrawCellData(graphics, clipRect, rectDraw);
            }
            finally
            {
               // Cached brushes, the lines pen and styled fonts are disposed after every paint, so
               // none of them outlives a single Draw call.
               Dispose(brushCellTextNormal);
               brushCellTextNormal = null;
               Dispose(brushCellTextHotlight);
               brushCellTextHotlight = null;
               Dispose(brushCellTextSelected);
               brushCellTextSelected = null;
               Dispose(penLines);
               penLines = null;

               foreach (Font font in fontsForStyle.Values)
                  Dispose(font);
               fontsForStyle.Clear();

               // Row states can change between paints, so the cache is emptied.
               rowItemStates.Clear();
            }
         }

         /// <summary>
         /// Returns the anticipated height of a row.
         /// </summary>
         public virtual int RowHeight(object rowElement)
         {
            // Every row has the same height here. Example: with -1 and a 13-pixel font, the height
            // is 13 + 2 × 2 = 17.
            int height = DefaultRowHeight;
            if (height == -1)
            {
               height = Font(FontStyle.Regular).Height + DefaultCellPadding.Height * 2;
            }
            return (height);
         }
         #endregion

         #region Public methods
         public DefaultRowDataRenderer(TreeList tree)
         {
            this.tree = tree;
         }

         public TreeList Tree
         {
            get { return (tree); }
         }
         #endregion

         #region Protected virtual methods
         protected virtual StringFormat GetCellStringFormat(object rowElement, Column column)
         {
            // Cells never wrap and end with an ellipsis when too long; right-to-left layout adds
            // the direction flag.
            return (new StringFormat((!IsRightToLeft ? StringFormatFlags.NoWrap : StringFormatFlags.NoWrap | StringFormatFlags.DirectionRightToLeft))
            {
               Trimming = StringTrimming.EllipsisCharacter,
               Alignment = column.TextAlign
            });
         }
         #endregion

         #region Protected non-virtual methods
         /// <summary>
         /// Gets the font with same size of the default, but given a style.
         /// </summary>
         protected Font Font(FontStyle style)
         {
            // The regular style returns the control's own font, which is never disposed here;
            // other styles are created once per Draw call.
            if (style == FontStyle.Regular)
               return (tree.Font);

            if (!fontsForStyle.ContainsKey(style))
            {
               Font font = new Font(tree.Font, style);
               fontsForStyle.Add(style, font);
            }

            return (fontsForStyle[style]);
         }

         /// <summary>
         /// Gets the horizontal scroll bar position
         /// </summary>
         protected int HScrollBarPos
         {
            // The horizontal offset in pixels that scrolled columns are shifted by.
            get { return (tree.HScrollBar.Value); }
         }

         /// <summary>
         /// Gets the vertical scroll bar position
         /// </summary>
         protected int VScrollBarPos
         {
            get { return (tree.VScrollBar.Value); }
         }

         protected void Invalidate()
         {
            tree.Invalidate();
         }

         protected void InvalidateRows(ICollection elements)
         {
            tree.InvalidateRows(elements);
         }

         protected Color ForeColor
         {
            get { return (tree.ForeColor); }
         }

         protected IList<Column> Columns
         {
            get { return (tree.Columns); }
         }

         protected int NumLockedColumns
         {
            get { return (tree.NumLockedColumns); }
         }

         protected ILabelProvider LabelProvider
         {
            get { return (tree.labelProvider); }
         }

         protected IList GetRows()
         {
            return (tree.GetRows());
         }

         protected DrawItemState RowItemState(int rowNum)
         {
            // Computed on the first request for a row during this Draw call and reused for every
            // column after that.
            if (!rowItemStates.ContainsKey(rowNum))
               rowItemStates.Add(rowNum, tree.RowItemState(rowNum));
            return (rowItemStates[rowNum]);
         }
         #endregion

         #region Brushes
         protected Brush BrushCellTextNormal
         {
            get
            {
               // Uses the tree's ForeColor at the time of first use in this paint.
               if (brushCellTextNormal == null)
                  brushCellTextNormal = new SolidBrush(ForeColor);
               return (brushCellTextNormal);
            }
         }

         protected Brush BrushCellTextHotlight
         {
            get
            {
               if (brushCellTextHotlight == null)
                  brushCellTextHotlight = new SolidBrush(RowHotlightColorText);
               return (brushCellTextHotlight);
            }
         }

         protected Brush BrushCellTextSelected
         {
            get
            {
               if (brushCellTextSelected == null)
                  brushCellTextSelected = new SolidBrush(RowSelectedColorText);
               return (brushCellTextSelected);
            }
         }

         protected Pen PenLines
         {
            get
            {
               if (penLines == null)
               {
                  penLines = new Pen(Color.Gray);
                  penLines.DashStyle = DashStyle.Dot;
               }
               return (penLines);
            }
         }

         /// <summary>
         /// Extra solid lines a subclass can ask for on a row, above or below it.
         /// </summary>
         public enum RowDecoration
         {
            None = 0,
            TopLineSingle = 1,
            BottomLineSingle = 2,

         }

         /// <summary>
         /// A mechanism to draw that the element row should be decorated. This is done with separators for the most part.
         /// </summary>
         protected virtual RowDecoration GetRowDecoration(object element)
         {
            // The default adds no decoration.
            return RowDecoration.None;
         }
         #endregion

         #region Protected virtual methods
         protected virtual FontStyle GetCellFontStyle(object element, Column column)
         {
            return (FontStyle.Regular);
         }

         protected virtual void DrawBackground(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
         {
         }

         protected virtual void DrawRowBackground(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
         {
            // Walks from the top row down, summing heights as the other methods do, and paints
            // only rows that intersect the area being repainted.
            IList rows = GetRows();

            // Lazy evaluator.
            Brush brushSelected = null;
            // Each brush and pen is created only when the first row needs it and disposed in the
            // finally block.
            Brush brushHotlight = null;
            Brush brushAlternate = null;
            Pen penLtGray = null;
            Pen penGray = null;
            try
            {
               int rectTop = rectDraw.Top;

               int rowNum = VScrollBarPos;

               // Draw the rest of the rows
               while (rowNum < rows.Count && rectTop < rectDraw.Bottom)
               {
                  int rowHeight = RowHeight(tree.ElementForRowNum(rowNum));

                  Rectangle rect = new Rectangle(rectDraw.Left, rectTop, rectDraw.Width, rowHeight);

                  if (clipRect.IntersectsWith(rect))
                  {
                     DrawItemState rowState = RowItemState(rowNum);

                     Brush brushRow = null;
                     // Selection wins over hotlight, which wins over the alternating stripe; a
                     // selected or hotlit row is filled directly.
                     if (rowState.Selected)
                     {
                        if (brushSelected == null)
                           brushSelected = new SolidBrush(RowSelectedColor);
                        graphics.FillRectangle(brushSelected, rect);
                     }
                     else if (rowState.Hotlight)
                     {
                        if (brushHotlight == null)
                           brushHotlight = new SolidBrush(RowHotlightColor);
                        graphics.FillRectangle(brushHotlight, rect);
                     }
                     else if (RowAlternatingColors && (rowNum % 2) == 1)
                     {
                        // The stripe follows the absolute row number, so stripes stay on the same
                        // rows while scrolling.
                        if (brushAlternate == null)
                           brushAlternate = new SolidBrush(Color.FromArgb(50, 234, 224, 216));
                        brushRow = brushAlternate;
                     }

                     if (brushRow != null)
                        graphics.FillRectangle(brushRow, rect);

                     if (RowSeparatorLines)
                     {
                        if (penLtGray == null)
                        {
                           penLtGray = new Pen(Color.FromArgb(100, Color.Gray));
                           penLtGray.DashStyle = DashStyle.Dot;
                        }
                        // A dotted separator along the last pixel line of each row.
                        graphics.DrawLine(penLtGray, rectDraw.Left, rectTop + rowHeight - 1, rectDraw.Right, rectTop + rowHeight - 1);
                     }

                     RowDecoration decoration = GetRowDecoration(tree.ElementForRowNum(rowNum));
                     // The pen is made only when some row has a decoration.
                     if (decoration != RowDecoration.None && penGray == null)
                        penGray = new Pen(Color.FromArgb(100, Color.Black), 1);
                     switch (decoration)
                     {
                        case RowDecoration.TopLineSingle:
                           graphics.DrawLine(penGray, rectDraw.Left, rectTop, rectDraw.Right, rectTop);
                           break;

                        case RowDecoration.BottomLineSingle:
                           graphics.DrawLine(penGray, rectDraw.Left, rectTop + rowHeight - 1, rectDraw.Right, rectTop + rowHeight - 1);
                           break;
                     }
                  }

                  rectTop += rowHeight;
                  ++rowNum;
               }
            }
            finally
            {
               if (penGray != null)
                  penGray.Dispose();

               if (penLtGray != null)
                  penLtGray.Dispose();

               if (brushAlternate != null)
                  brushAlternate.Dispose();

               if (brushSelected != null)
                  brushSelected.Dispose();

               if (brushHotlight != null)
                  brushHotlight.Dispose();
            }
         }

         protected virtual void DrawCellData(Graphics graphics, Rectangle clipRect, Rectangle rectDraw)
         {
            // Set to the right edge of the last locked column; stays 0 when nothing is locked, and
            // then no divider is drawn.
            int dividerPosX = 0;

            // The caller's clip is saved because each column sets its own clip below.
            Region savedClip = graphics.Clip;
            try
            {
               // Now draw the cells.

               int posX = rectDraw.Left;
               int nLockedColumns = 0;
               // The right-most edge reached so far; any part of a later column left of it is cut
               // off, which hides scrolled columns under the locked ones.
               int clipLeft = 0;
               for (int i = 0; i < Columns.Count; ++i)
               {
                  Column column = Columns[i];
                  if (column.Visible)
                  {
                     int columnWidth = column.Width;
                     // With a single column, the column fills the whole rows area.
                     if(tree.Columns.Count == 1)
                        columnWidth = Math.Max(columnWidth, tree.RowsAreaRectangle.Width - 1);

                     Rectangle rect = new Rectangle(posX, rectDraw.Top, columnWidth, rectDraw.Height);
                     Rectangle drawRect = new Rectangle(rect.Location, rect.Size);

                     // Columns past the locked ones move left by the horizontal scroll offset.
                     if (nLockedColumns >= NumLockedColumns)
                     {
                        rect.Offset(-HScrollBarPos, 0);
                        drawRect.Offset(-HScrollBarPos, 0);
                     }
                     else
                        dividerPosX = rect.Right;

                     // Any part of the column rect that would bleed the the locked columns needs to be clipped out.
                     if (drawRect.Left < clipLeft + 1) 
                     {
                        // Trims the part that would overlap columns already drawn to the left,
                        // leaving the locked columns' edge visible.
                        drawRect.Width -= (clipLeft - drawRect.Left) + 1;
                        drawRect.X = clipLeft + 1;
                     }

                     // Any part of the column rect that would bleed into the right side of the client area needs to be removed.
                     if (drawRect.Right > rectDraw.Right)
                        drawRect.Width -= (drawRect.Right - rectDraw.Right);

                     // Only if the column is at least partially in view do we bother drawing it.
                     // And of course, don't draw up to the client area.
                     Rectangle clipRectConvertedRTL = ConvertRectangleRTL(drawRect);
                     // A column is drawn only when part of it is within the rows area, it still
                     // has width, and its mirrored rectangle meets the repaint area.
                     if (drawRect.Left < rectDraw.Right && drawRect.Right > rectDraw.Left && drawRect.Width > 0 && clipRect.IntersectsWith(clipRectConvertedRTL))
                     {
                        graphics.SetClip(clipRectConvertedRTL);
                        // The clip limits drawing to the trimmed rectangle, while the untrimmed
                        // rectangle is passed so cell text keeps its true position.
                        DrawColumnData(graphics, clipRect, ConvertRectangleRTL(rect), column);
                     }

                     // Advances by the column's own width, not the stretched one used for a single
                     // column.
                     posX += column.Width;
                     ++nLockedColumns;
                     clipLeft = Math.Max(clipLeft, rect.Right);
                  }
               }
            }
            finally
            {
               graphics.SetClip(savedClip, CombineMode.Replace);
            }

            // Draw divider line between locked/unlocked columns
            if (dividerPosX > 0)
            {
               using (Pen borderPen = new Pen(Color.FromArgb(100, Color.Black), 1))
               {
                  // The divider follows the locked columns and is mirrored in right-to-left
                  // layout.
                  int posX = !IsRightToLeft ? dividerPosX : ConvertXPosRTL(dividerPosX);
                  graphics.DrawLine(borderPen, posX, rectDraw.Top, posX, rectDraw.Bottom);
               }
            }
         }

         protected virtual void DrawColumnData(
            Graphics graphics,
            Rectangle clipRect,
            Rectangle columnDrawRect,
            Column column
            )
         {
            // Draws one column's cells for every row from the top row until the column's bottom.
            IList rows = GetRows();

            int posY = columnDrawRect.Top;
            int rowNum = VScrollBarPos;
            while (rowNum < rows.Count && posY < columnDrawRect.Bottom)
            {
               int rowHeight = RowHeight(tree.ElementForRowNum(rowNum));

               // Each cell is inset from its row by DefaultCellPadding on all sides.
               Rectangle cellDrawRect = new Rectangle(
                  columnDrawRect.Left + DefaultCellPadding.Width,
                  posY + DefaultCellPadding.Height,
                  columnDrawRect.Width - DefaultCellPadding.Width*2,
                  rowHeight - DefaultCellPadding.Height*2
                  );

               if (clipRect.IntersectsWith(columnDrawRect))
               {
                  DrawItemState rowState = RowItemState(rowNum);
                  try
                  {
                     DrawCell(graphics, rowState, rows[rowNum], column, cellDrawRect);
                  }
                  catch (Exception exp)
                  {
                     // A failure in one cell is written to the trace output so that the other
                     // cells still paint.
                     Trace.WriteLine("TreeList.DefaultRowDataRenderer.DrawColumnData() exception caught:" + exp.Message);
                  }
               }

               posY += rowHeight;
               rowNum++;
            }
         }

         protected virtual void DrawCell(Graphics graphics, DrawItemState rowState, object element, Column column, Rectangle cellRect)
         {
            ILabelProvider labelProvider = LabelProvider;
            string text = labelProvider.GetText(element, column);

            // The first column holds the tree layout: indentation, lines, glyphs, checkbox, image
            // and text.
            if (column == tree.Columns[0])
            {
               DrawTreeColumnCell(graphics, rowState, element, column, cellRect, text);
               return;
            }

            // Other columns place the image according to the column's alignment, mirrored in
            // right-to-left layout, and narrow the text area by the image width plus 5.
            Image image = tree.LabelProvider.GetImage(element, column);
            if (image != null)
            {
               Point imagePt = new Point(0, 0);
               int imageOffset = image.Width + 5;
               switch (ConvertStringAlignmentRTL(column.TextAlign))
               {
                  case StringAlignment.Near:
                     imagePt = new Point(cellRect.Left + 3, cellRect.Top + (cellRect.Height - image.Height - 1) / 2);
                     cellRect.Width -= imageOffset;
                     cellRect.X += imageOffset;
                     break;

                  case StringAlignment.Far:
                     imagePt = new Point(cellRect.Right - 3 - image.Width, cellRect.Top + (cellRect.Height - image.Height - 1) / 2);
                     cellRect.Width -= imageOffset;
                     break;

                  case StringAlignment.Center:
                  default:
                     // A centred image leaves the text area unchanged, so text and image overlap.
                     imagePt = new Point(cellRect.Left + (cellRect.Width - image.Width) / 2, cellRect.Top + (cellRect.Height - image.Height - 1) / 2);
                     break;
               }
               graphics.DrawImage(image, imagePt);
            }

            // Empty text draws nothing, leaving only the image and background.
            if (text != null && text.Length > 0)
            {
               graphics.DrawString(text,
                  Font(GetCellFontStyle(element, column)),
                  GetCellTextBrush(rowState, element, column),
                  cellRect,
                  GetCellStringFormat(element, column));
            }
         }

         protected virtual Brush GetCellTextBrush(DrawItemState rowState, object element, Column column)
         {
            // Matches the background priority: selected text first, then hotlight text, then
            // normal.
            if (rowState.Selected)
               return (BrushCellTextSelected);
            else if (rowState.Hotlight)
               return (BrushCellTextHotlight);
            else
               return (BrushCellTextNormal);
         }

         /// <summary>
         /// Lays out the first column from the left (or from the right in right-to-left layout):
         /// indentation, then lines and plus/minus, then checkbox, then image, each taking width
         /// from cellRect before the text is drawn.
         /// </summary>
         protected virtual void DrawTreeColumnCell(Graphics graphics, DrawItemState rowState, object element, Column column, Rectangle cellRect, string cellText)
         {
            // Calculate number of indent levels.
            int indentLevel = tree.IndentLevel(element);
            // Example: level 2 with an indent of 15 shifts the content by 30 pixels.
            int cellRectOffset = indentLevel * tree.DefaultIndent;

            if (!IsRightToLeft)
               cellRect.X += cellRectOffset;
            cellRect.Width -= cellRectOffset;

            if (tree.ShowPlusMinus || tree.ShowLines)
            {
               int imageWidth = 9;
               // The 9-pixel plus/minus glyph is centred vertically in the cell.
               Point plusMinusRect = new Point(cellRect.Left + 2, cellRect.Top + (cellRect.Height - imageWidth)/2);
               if (IsRightToLeft)
                  plusMinusRect.X = cellRect.Right - 2 - imageWidth;

               // Draw the lines
               Point linePt = new Point(plusMinusRect.X + imageWidth/2, plusMinusRect.Y + imageWidth/2);
               if (tree.ShowLines)
               {
                  // A horizontal stub runs from the glyph centre toward where the checkbox or text
                  // begins.
                  int posX = !IsRightToLeft ? plusMinusRect.X + imageWidth + 6 : plusMinusRect.X - 6;
                  graphics.DrawLine(PenLines, linePt.X, linePt.Y, posX, linePt.Y);

                  // Draw the lines going up for its ancestors. This is required so that the indent levels have
                  // vertical line bars, and the root(s) do not have lines above it up to the top of the client 
                  // drawing area.
                  int lineOffsetX = 0;
                  // Climbs one ancestor per level, shifting one indent left each time (right in
                  // right-to-left layout), and draws the vertical connectors each level needs.
                  object ancestorElement = element;
                  while (ancestorElement != null)
                  {
                     // The provider is asked once per level for the sibling list, on every paint
                     // of every row.
                     bool bHasNextSibling = HasNextSibling(ancestorElement);

                     // Draw line upwards to top of cell if it is the original element, and 
                     // the ancestor has a parent or if it is the first of the top-level root 
                     // elements.
                     // Draw line upwards to top of cell for ancestors with siblings.
                     if (ancestorElement == element && (tree.ContentProvider.GetParent(ancestorElement) != null || (tree.contentProvider.GetElements(tree.RowData).IndexOf(ancestorElement) > 0))
                         ||
                         ancestorElement != element && (bHasNextSibling != false)
                       )
                     {
                        // The connector goes up to the row above for the element itself when it
                        // has a parent or is not the first root, and for an ancestor only when
                        // more siblings follow it.
                        graphics.DrawLine(PenLines, linePt.X + lineOffsetX, linePt.Y, linePt.X + lineOffsetX, cellRect.Top - DefaultCellPadding.Height - 1);
                     }

                     // Draw line downwards cell for ancestor with siblings
                     if (bHasNextSibling)
                     {
                        // Continues down into the next row wherever more siblings follow at this
                        // level.
                        graphics.DrawLine(PenLines, linePt.X + lineOffsetX, linePt.Y, linePt.X + lineOffsetX, cellRect.Bottom + DefaultCellPadding.Height);
                     }

                     lineOffsetX += !IsRightToLeft ? -tree.DefaultIndent : tree.DefaultIndent;
                     ancestorElement = tree.ContentProvider.GetParent(ancestorElement);
                  }
               }

               // Draw the +/-
               if (tree.ShowPlusMinus)
               {
                  // Draw the plus-minus
                  if (tree.HasChildElements(element))
                  {
                     // The glyph shows the collapse image when expanded and the expand image
                     // otherwise; elements without children get none.
                     if (tree.IsExpanded(element))
                     {
                        graphics.DrawImage(DravoVanSoftware.Common.Properties.Resources.Common_Image_9_PlusMinusCollapse, plusMinusRect);
                     }
                     else
                     {
                        graphics.DrawImage(DravoVanSoftware.Common.Properties.Resources.Common_Image_9_PlusMinusExpand, plusMinusRect);
                     }
                  }
               }

               // Offset the cellRect from the line and +/-. 
               cellRectOffset = imageWidth + 4;
               // The glyph area takes 13 pixels, the same amount RowHitTest skips before the
               // checkbox.
               if (!IsRightToLeft)
                  cellRect.X += cellRectOffset;
               cellRect.Width -= cellRectOffset;
            }
            if (tree.CheckBoxes)
            {
               // Draw the checkbox.
               int imageWidth = 13;
               // The 13-pixel checkbox image reflects the stored state, including Indeterminate.
               Point checkBoxRect = new Point(cellRect.Left + 2, cellRect.Top + (cellRect.Height - imageWidth) / 2);
               if (IsRightToLeft)
                  checkBoxRect.X = cellRect.Right - 2 - imageWidth;

               switch (tree.ElementCheckState(element))
               {
                  case CheckState.Checked:
                     graphics.DrawImage(DravoVanSoftware.Common.Properties.Resources.Image_13_CheckboxChecked, checkBoxRect);
                     break;
                  case CheckState.Unchecked:
                     graphics.DrawImage(DravoVanSoftware.Common.Properties.Resources.Image_13_CheckboxUnchecked, checkBoxRect);
                     break;
                  case CheckState.Indeterminate:
                     graphics.DrawImage(DravoVanSoftware.Common.Properties.Resources.Image_13_CheckboxMixed, checkBoxRect);
                     break;
               }

               // Offset the cellRect from the checkbox.
               cellRectOffset = imageWidth + 4;
               if (!IsRightToLeft)
                  cellRect.X += cellRectOffset;
               cellRect.Width -= cellRectOffset;
            }

            // Draw the image at the text start position. Offset the cell if the image is present.
            // Draw the image.
            Image image = tree.LabelProvider.GetImage(element, column);
            if (image != null)
            {
               // The image sits at the current text start and the text moves past it by its width
               // plus 4.
               Point imagePt = new Point(cellRect.Left + 3, cellRect.Top + (cellRect.Height - image.Height - 1) / 2);
               if (IsRightToLeft)
                  imagePt.X = cellRect.Right - 3 - image.Width;
               graphics.DrawImage(image, imagePt);

               // Offset the cell
               cellRectOffset = image.Width + 4;
               cellRect.Width -= cellRectOffset;
               if (!IsRightToLeft)
                  cellRect.X += cellRectOffset;
            }

            if (cellText != null && cellText.Length > 0)
            {
               graphics.DrawString(cellText,
                  Font(GetCellFontStyle(element, column)),
                  GetCellTextBrush(rowState, element, column),
                  cellRect,
                  GetCellStringFormat(element, column));
            }
         }
         #endregion

         #region Protected class methods
         /// <summary>
         /// Disposes a cached object if it was created during this paint.
         /// </summary>
         protected void Dispose(IDisposable disposable)
         {
            if (disposable != null)
               disposable.Dispose();
         }

         protected bool IsRightToLeft
         {
            get { return (tree.RightToLeft == System.Windows.Forms.RightToLeft.Yes); }
         }
         #endregion

         #region Private methods
         /// <summary>
         /// Mirrors an x position for right-to-left drawing, after removing the width of a visible
         /// vertical bar. Example: client width 200, bar visible at 17 and x 50 give 200 - 1 - 33 =
         /// 166.
         /// </summary>
         private int ConvertXPosRTL(int xPos)
         {
            if (!IsRightToLeft)
               return (xPos);

            int zeroedRTL = xPos;
            if (tree.VScrollBar.Visible)
               zeroedRTL -= tree.VScrollBar.Width;

            return tree.ClientRectangle.Width - 1 - zeroedRTL;
         }

         /// <summary>
         /// Mirrors a rectangle so its right edge lands where its left edge was. Example: x 0,
         /// width 60, client width 200 and no bar give x = 199 - 0 - 60 = 139.
         /// </summary>
         private Rectangle ConvertRectangleRTL(Rectangle rect)
         {
            if (!IsRightToLeft)
               return (rect);

            int zeroedRTL = rect.X;
            if (tree.VScrollBar.Visible)
               zeroedRTL -= tree.VScrollBar.Width;

            return new Rectangle(tree.ClientRectangle.Width - 1 - zeroedRTL - rect.Width, rect.Y, rect.Width, rect.Height);
         }

         /// <summary>
         /// Near and Far swap in right-to-left layout so that images land on the side where the
         /// text begins.
         /// </summary>
         private StringAlignment ConvertStringAlignmentRTL(StringAlignment align)
         {
            if (!IsRightToLeft)
               return (align);

            switch (align)
            {
               case StringAlignment.Far:
                  return (StringAlignment.Near);

               case StringAlignment.Near:
                  return (StringAlignment.Far);

               case StringAlignment.Center:
               default:
                  return (align);
            }
         }

         /// <summary>
         /// Checks if an element has a sibling after it.
         /// </summary>
         private bool HasNextSibling(object element)
         {
            // Takes the sibling list from the parent, or the roots for a top-level element.
            IList elements = null;

            object parent = tree.ContentProvider.GetParent(element);
            if (parent != null)
               elements = tree.ContentProvider.GetChildren(parent);
            else
               elements = tree.ContentProvider.GetElements(tree.RowData);

            if (elements != null)
            {
               // An element missing from its list gives -1, which counts as having a next sibling
               // whenever the list is not empty.
               int selfPos = elements.IndexOf(element);

               // Are we at the end of the list already or have we not set the selfPos yet?
               return (selfPos < elements.Count - 1);
            }
            return false;
         }
         #endregion
      }
      #endregion

      #region Default implementation of IContentProvider
      /// <summary>
      /// A simple node for DefaultContentProvider: it wraps any element and links it to its parent
      /// and children.
      /// </summary>
      public class TreeListNode
      {
         #region Variables
         public object Element;
         /// <summary>
         /// Typed as object, although the constructor only accepts a TreeListNode.
         /// </summary>
         public object Parent;
         public IList<TreeListNode> Children = new List<TreeListNode>();
         #endregion

         #region Methods
         public TreeListNode(TreeListNode parent, object element)
         {
            Parent = parent;
            Element = element;
         }

         #region Overrides
         /// <summary>
         /// Path matching in SetRowData uses ToString, so a node is matched by its wrapped
         /// element's text.
         /// </summary>
         public override string ToString()
         {
            return (Element.ToString());
         }
         #endregion
         #endregion
      }

      /// <summary>
      /// Handles collections of roots and trees of TreeListNode; any other element reports no
      /// children and no parent, so it appears as a flat root.
      /// </summary>
      public class DefaultContentProvider : IContentProvider
      {
         #region Implementation of IContentProvider
         public virtual void InputChanged(object oldInput, object newInput)
         {
            // By default this is empty
         }

         /// <summary>
         /// An IList is returned as the same instance, so later changes to it show on the next
         /// rebuild; other collections and enumerables are copied into an ArrayList. A string is
         /// enumerable, so a string input shows one row per character.
         /// </summary>
         public virtual IList GetElements(object inputElement)
         {
            // By default, assume the elements are an array of objects
            if (inputElement is IList)
               return ((IList)inputElement);

            if (inputElement is System.Collections.ICollection)
            {
               System.Collections.ICollection elements = (System.Collections.ICollection)inputElement;

               IList copyOfElements = new ArrayList(elements.Count);
               foreach (object element in elements)
                  copyOfElements.Add(element);

               return (copyOfElements);
            }

            if (inputElement is System.Collections.IEnumerable)
            {
               System.Collections.IEnumerable elements = (System.Collections.IEnumerable)inputElement;

               IList copyOfElements = new ArrayList();
               foreach (object element in elements)
                  copyOfElements.Add(element);

               return (copyOfElements);
            }
            // Any other input, including null, yields no roots.
            return (null);
         }

         public virtual IList GetChildren(object parentElement)
         {
            if (parentElement is TreeListNode)
               return ((IList)((TreeListNode)parentElement).Children);

            // Non-node elements get an empty list rather than null.
            return (new ArrayList());
         }

         public virtual object GetParent(object element)
         {
            if (element is TreeListNode)
               return ((TreeListNode)element).Parent;

            return (null);
         }

         /// <summary>
         /// True only for a node with at least one child.
         /// </summary>
         public virtual bool HasChildren(object element)
         {
            if (element is TreeListNode)
            {
               TreeListNode node = (TreeListNode)element;
               return (node.Children != null && node.Children.Count > 0);
            }

            return (false);
         }
         #endregion
      }
      #endregion

      #endregion

      /// <summary>
      /// A vertical bar that hands page-up and page-down scrolls to its owner through events
      /// instead of paging by a fixed amount, so the owner can measure a page in rows of varying
      /// height.
      /// </summary>
      private class VertScrollBar : VScrollBar
      {
#region Private Members
         const int SB_PAGEUP = 2;
         const int SB_PAGEDOWN = 3;
#endregion
         protected override void WndProc(ref Message m)
         {
            if (m.Msg == 0x2115) // WM_REFLECT + WM_VSCROLL
            {
               // Other scroll codes are passed to the base so line scrolling and thumb dragging
               // still work; a page scroll with no handler does nothing.
               switch ((uint)m.WParam)
               {
                  case SB_PAGEUP:
                     {
                        if (PageUp != null)
                           PageUp(this, null);
                     }
                     break;
                  case SB_PAGEDOWN:
                     {
                        if (PageDown != null)
                           PageDown(this, null);
                     }
                     break;
                  default:
                     base.WndProc(ref m); // Let scroll bar do its default thing
                     break;
               }
            }
            else
            {
               base.WndProc(ref m); // pass message on so the scroll bar can draw itself
            }
         }

#region Public members
         public event EventHandler PageUp;
         public event EventHandler PageDown;
         #endregion
      }

      #region Column
      /// <summary>
      /// Describes one column: the Id that identifies it to label providers and the sort indicator,
      /// its caption, alignment, width and visibility. Property changes repaint the owning tree
      /// through the back-reference set when the column is added.
      /// </summary>
      public class Column
      {
         #region Private Members
         private TreeList tree;
         private string id;
         private string text;
         private StringAlignment textAlign;
         /// <summary>
         /// Default width for a column made with fewer constructor arguments; widths are kept at
         /// zero or more.
         /// </summary>
         private int width = 60;
         private bool bVisible = true;
         private bool bCanSelect = false;
         private object tag;
         #endregion

         #region Internal data
         /// <summary>
         /// One padding shared by every column of every tree; it insets header captions and adds to
         /// the header height.
         /// </summary>
         internal static Size Padding = new Size(3,3);
         #endregion

         #region Public methods
         public Column()
         {
         }

         public Column(string id)
         {
            this.id = id;
         }

         public Column(string id, string text, int width, StringAlignment textAlign)
         {
            this.id = id;
            this.text = text;
            // Negative widths become 0.
            this.width = Math.Max(0, width);
            this.textAlign = textAlign;
         }
         #endregion

         #region Properties
         /// <summary>
         /// Null until the column is added to a tree's Columns.
         /// </summary>
         public TreeList Parent
         {
            get { return (tree); }
         }
         /// <summary>
         /// Both the label provider and the sort indicator compare against this value.
         /// </summary>
         public string Id
         {
            get { return (id); }
            set
            {
               if (id != value)
               {
                  id = value;
                  tree.Invalidate();
               }
            }
         }

         /// <summary>
         /// A general purpose property to set custom data for columns.
         /// </summary>
         public object Tag
         {
            get { return (tag); }
            set
            {
               if (tag != value)
               {
                  tag = value;
                  tree.Invalidate();
               }
            }
         }

         public string Text
         {
            get { return (text); }
            set
            {
               if (text != value)
               {
                  text = value;
                  tree.Invalidate();
               }
            }
         }

         public StringAlignment TextAlign
         {
            get { return (textAlign); }
            set
            {
               if (textAlign != value)
               {
                  textAlign = value;
                  tree.Invalidate();
               }
            }
         }

         public int Width
         {
            get { return (width); }
            set
            {
               // Negative values become 0; header dragging keeps widths at 20 or more.
               value = Math.Max(0, value);
               if (width != value)
               {
                  width = value;
                  tree.Invalidate();
               }
            }
         }

         /// <summary>
         /// Hidden columns take no width, are not drawn or hit tested, and are skipped when locked
         /// columns are counted.
         /// </summary>
         public bool Visible
         {
            get { return (bVisible); }
            set
            {
               if (bVisible != value)
               {
                  bVisible = value;
                  tree.Invalidate();
               }
            }
         }

         /// <summary>
         /// Determines if the HeaderCell is responsive to ColumnClick events for sorting and highlighting purposes.
         /// </summary>
         public bool CanSelect
         {
            // Does not repaint, since it changes only the hand cursor over the header and whether
            // ColumnClicked is raised.
            get { return (bCanSelect); }
            set
            {
               if (bCanSelect != value)
               {
                  bCanSelect = value;
               }
            }
         }

         /// <summary>
         /// Set by the tree when the column is added.
         /// </summary>
         internal TreeList Tree
         {
            set
            {
               tree = value;
            }
         }
         #endregion
      }
      #endregion

      #region Component Designer generated code
      protected override void Dispose(bool disposing)
      {
         // Disposes designer components; the scroll bars are child controls and are disposed by
         // the base class.
         if (disposing && (components != null))
            components.Dispose();
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates the two scroll bars with placeholder designer bounds; UpdateScrollbars sets their
      /// real position and size on every paint.
      /// </summary>
      private void InitializeComponent()
      {
         this.hScrollBar = new System.Windows.Forms.HScrollBar();
         this.vScrollBar = new TreeList.VertScrollBar();
         this.SuspendLayout();

         this.hScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.hScrollBar.Location = new System.Drawing.Point(0, 236);
         this.hScrollBar.Name = "hScrollBar";
         this.hScrollBar.Size = new System.Drawing.Size(202, 17);
         this.hScrollBar.TabIndex = 0;

         this.vScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.vScrollBar.Location = new System.Drawing.Point(185, 21);
         this.vScrollBar.Name = "vScrollBar";
         this.vScrollBar.Size = new System.Drawing.Size(17, 215);
         this.vScrollBar.TabIndex = 1;

         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.vScrollBar);
         this.Controls.Add(this.hScrollBar);
         this.Name = "TreeList";
         this.Size = new System.Drawing.Size(202, 253);
         this.ResumeLayout(false);
      }
      #endregion
   }
}
