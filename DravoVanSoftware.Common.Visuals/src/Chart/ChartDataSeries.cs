/*
 * Holds one chart data series: points keyed by x in a sorted list, its drawing style and colours,
 * a value axis for y, a main selected x range and extra selected regions. Paint picks line or bar
 * drawing from the type and point count, and both painters map values to pixels through
 * ValueToPixel, using the chart's x axis and this series' value axis. HitData and GetYValueAtX go
 * the other way, from a mouse position or an x value back to a point: Line and Fill interpolate
 * between neighbours, Step types hold the earlier y, and bars snap to the nearest x.
 * GetSelectedRegions combines the main selection with the added regions into the list both
 * painters read, while GetSelectedValues sums up the main selection as start, end and a mid value.
 * SetSelectedRange stores the new range and refreshes the chart, so every change repaints at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data;

namespace DravoVanSoftware.Common.Visuals.Chart {
	/// <summary>
	/// A series holds only a reference to its chart. It reads the chart's x axis, data rectangle,
	/// cursor position and draw rectangle while painting and hit testing.
	/// </summary>
	public class ChartDataSeries {
		///////////////////////////////////////////////////////////////////////
		#region Public data members
		public Object Data;
		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Public enums
		public enum Type { Line, Fill, Step, StepFill, Bar }
		public enum ValueAxisLabelType { Average, Change }
		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Private private data members

		private ChartBase chart;
		/// <summary>
		/// Defaults to Line, the first enum member. Paint, HitData, GetYValueAtX and
		/// GetSelectedValues all branch on it to pick line, step or bar behaviour.
		/// </summary>
		private ChartDataSeries.Type type;

		/// <summary>
		/// Used only for the y mapping in ValueToPixel; the x mapping always comes from the chart's
		/// x axis.
		/// </summary>
		private IAxis axis;
		/// <summary>
		/// Decides what GetSelectedValues puts in mid.Y. Defaults to Average, the first enum
		/// member.
		/// </summary>
		private ValueAxisLabelType valueAxisLabel;
		/// <summary>
		/// When true, hit tests snap to the data points, and PaintLineData draws a square anchor at
		/// each point.
		/// </summary>
		private bool allowMove;

		/// <summary>
		/// Sorted by key, so Values comes in ascending x order, which the scans and the binary
		/// search rely on. Some code looks points up by key and other code reads Value.X, so each
		/// key should equal its point's X.
		/// </summary>
		private SortedList<float, PointF> points = new SortedList<float, PointF>();
		/// <summary>
		/// Each entry is a two-element [start, end] array, stored as given by AddSelecedRegion with
		/// no ordering check.
		/// </summary>
		private IList<float[]> selectedRegions = new List<float[]>();

		// plot data
		private float xMin = float.PositiveInfinity;
		/// <summary>
		/// Together with xMin these start as an empty range, min at +infinity and max at -infinity.
		/// This class only stores them through the XMin..YMax properties.
		/// </summary>
		private float xMax = float.NegativeInfinity;
		private float yMin = float.PositiveInfinity;
		private float yMax = float.NegativeInfinity;

		// plot params
		private float xSelectedStart = float.NaN;
		/// <summary>
		/// NaN in xSelectedStart means nothing is selected. A start with a NaN end means a single x
		/// is selected, which bars and IsInSelectedRange treat as selected.
		/// </summary>
		private float xSelectedEnd = float.NaN;
		private Color lineColor = Color.Black;
		/// <summary>
		/// Alpha 120 of 255, so unselected fills are more transparent than the selected colour at
		/// alpha 200.
		/// </summary>
		private Color fillColor = Color.FromArgb(120, Color.Blue);
		private Color selectedColor = Color.FromArgb(200, Color.Blue);
		/// <summary>
		/// Besides the pen width, this sets the hit tolerances in HitData and TestHitLine and the
		/// anchor and marker square sizes.
		/// </summary>
		private float lineWidth = 1;
		
		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Public methods

		/// <summary>
		/// Construct a data series with no data points.
		/// </summary>
		public ChartDataSeries(ChartBase chart, IAxis axis) {
			// The chart must not be null: every drawing, hit-test and selection-refresh path
			// dereferences it.
			this.chart = chart;
			this.axis = axis;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Public properties

		/// <summary>
		/// The type of chart data.
		/// </summary>
		public ChartDataSeries.Type ChartType {
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// The axis the chart data.
		/// </summary>
		public IAxis ValueAxis {
			get { return axis; }
			set { axis = value; }
		}

		/// <summary>
		/// The type of value axis label.
		/// </summary>
		public ValueAxisLabelType ValueAxisLabel {
			get { return valueAxisLabel; }
			set { valueAxisLabel = value; }
		}

		/// <summary>
		/// Data points in the series.
		/// </summary>
		public SortedList<float, PointF> Points {
			// The live list is returned, not a copy, so callers add and remove points directly.
			// Nothing here updates XMin..YMax when they do.
			get { return points; }
		}

		/// <summary>
		/// Minimum x value that should be plotted.
		/// </summary>
		public float XMin {
			get { return xMin; }
			set { xMin = value; }
		}

		/// <summary>
		/// Maximum x value that should be plotted.
		/// </summary>
		public float XMax {
			get { return xMax; }
			set { xMax = value; }
		}

		/// <summary>
		/// Minimum y value that should be plotted.
		/// </summary>
		public float YMin {
			get { return yMin; }
			set { yMin = value; }
		}

		/// <summary>
		/// Maximum Y value that should be plotted.
		/// </summary>
		public float YMax {
			get { return yMax; }
			set { yMax = value; }
		}

		/// <summary>
		/// The color of the chart line.
		/// </summary>
		public Color LineColor {
			get { return lineColor; }
			set { lineColor = value; }
		}

		/// <summary>
		/// The fill color of the chart line.
		/// </summary>
		public Color FillColor {
			get { return fillColor; }
			set { fillColor = value; }
		}

		/// <summary>
		/// The selected color of the chart line.
		/// </summary>
		public Color SelectedColor {
			get { return selectedColor; }
			set { selectedColor = value; }
		}

		/// <summary>
		/// The width of the chart line in pixels.
		/// </summary>
		public float LineWidth {
			get { return lineWidth; }
			set { lineWidth = value; }
		}

		/// <summary>
		/// Whether we should allow the user to move the graph or not.
		/// </summary>
		public bool AllowMove {
			get { return allowMove; }
			set { allowMove = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Selected Values

		public void SetSelectedRange(float xStart, float xEnd) {
			xSelectedStart = xStart;
			xSelectedEnd = xEnd;
			// Repaints at once so the highlighted bars or segments follow the new range. Pass NaN
			// for xEnd to select one x, and NaN for both to clear.
			chart.Refresh();
		}

		public void GetSelectedRange(out float xStart, out float xEnd) {
			xStart = xSelectedStart;
			xEnd = xSelectedEnd;
		}

		public bool IsInSelectedRange(float xValue) {
			// With start 5 and end NaN, only x == 5 matches. With start 5 and end 9, any x in 5..9
			// inclusive matches. A NaN start fails every comparison, so the result is false.
			if ((xValue == xSelectedStart) ||
				(!float.IsNaN(xSelectedEnd) && (xValue >= xSelectedStart) && (xValue <= xSelectedEnd))) { return true; }
			return false;
		}

		// This method ensured the selected range is visible, if there is one, in the current display.  It preserves
		// the scale if future range selection changes are made, so the plot doesn't look inconsistent
		public void EnsureSelectedRangeVisible() {
			float displaySelectStart, displaySelectEnd;
			GetSelectedRange(out displaySelectStart, out displaySelectEnd);
			// With no selection there is nothing to bring into view, and the axis is left alone.
			if (float.IsNaN(displaySelectStart)) return;

			// Redraw is read before BeginUpdate, and that value decides at the end whether this
			// method calls EndUpdate.
			bool redraw = chart.Redraw;
			chart.BeginUpdate();
			// scale up if needed
			if (!float.IsNaN(displaySelectEnd)) {
				// Example: a Line selection from 10 to 30 gives 20 * 1.05 = 21 values. With a
				// 440-pixel axis and a 20-pixel margin, fitPx is 400 / 21 ≈ 19.05. A Bar range
				// gets one extra value because each bar spans half a unit either side of its x.
				float fitRange = (displaySelectEnd - displaySelectStart);
				if (type == ChartDataSeries.Type.Bar) { fitRange++; }
				fitRange *= 1.05f; // add a small buffer around so the lead/end is fully visible
				Rectangle xAxisBounds = chart.xAxis.Bounds;
				double fitPx = (xAxisBounds.Width - chart.xAxis.PixelMargin * 2) / fitRange;
				// Only zooms out, never in, and never below MinPixelsPerValue. A very wide
				// selection can therefore still overflow the axis.
				if (chart.xAxis.PixelsPerValue > fitPx) {
					chart.xAxis.PixelsPerValue = Math.Max(fitPx, chart.xAxis.MinPixelsPerValue);
				}
			}
			// scroll left if needed
			if (type == ChartDataSeries.Type.Bar) { displaySelectStart -= 0.5f; }
			// Scrolls left only when the start lies left of the current origin. For bars the start
			// is first moved back half a unit so the whole first bar shows.
			chart.xAxis.OriginValue = Math.Min(chart.xAxis.OriginValue, displaySelectStart);
			// scroll right if needed
			if (type == ChartDataSeries.Type.Bar) { displaySelectStart++; }
			// Visible width in values is the pixel width between margins divided by the scale.
			// Subtracting it from the edge gives the smallest origin that keeps that edge on
			// screen. Example: edge 50, 400 pixels at 10 per value, so 40 values and origin 10.
			double scrollRightOrigin = displaySelectStart - 
					    ((chart.xAxis.Bounds.Width - chart.xAxis.PixelMargin * 2) / chart.xAxis.PixelsPerValue);
			if (!float.IsNaN(displaySelectEnd)) {
				if (type == ChartDataSeries.Type.Bar) { displaySelectEnd += 0.5f; }
				scrollRightOrigin = displaySelectEnd -
						    ((chart.xAxis.Bounds.Width - chart.xAxis.PixelMargin * 2) / chart.xAxis.PixelsPerValue);
			}
			// Applied after the left scroll, so when the range can't fit, the right edge wins and
			// the start may scroll off the left.
			chart.xAxis.OriginValue = Math.Max(chart.xAxis.OriginValue, scrollRightOrigin);
			if (redraw) {chart.EndUpdate();}
		}
		
		/// <summary>
		/// The out parameter shadows the field, so the field is read as this.selectedRegions and
		/// the result is a new list. Only ranges whose Lower and Upper differ are copied out, so a
		/// single-x selection never appears here. PaintBarData checks xSelectedStart on its own to
		/// cover it.
		/// </summary>
		public void GetSelectedRegions(out IList<float[]> selectedRegions) {
			IValueRangeSeries<float> values = new ValueRangeSeries<float>();
			if (!float.IsNaN(xSelectedStart) && !float.IsNaN(xSelectedEnd)) {
				values.Add(new ValueRange<float>(xSelectedStart, xSelectedEnd));
			}
			foreach (float[] pt in this.selectedRegions) {
				values.Add(new ValueRange<float>(pt[0], pt[1]));
			}
			selectedRegions = new List<float[]>();
			foreach (ValueRange<float> valueRange in values) {
				if (valueRange.Upper != valueRange.Lower) {
					selectedRegions.Add(new float[] { valueRange.Lower, valueRange.Upper });
				}
			}
		}

		/// <summary>
		/// Only records the region. It doesn't refresh the chart, so the highlight shows on the
		/// next paint.
		/// </summary>
		public void AddSelecedRegion(float xStart, float xEnd) {
			selectedRegions.Add(new float[] { xStart, xEnd });
		}

		/// <summary>
		/// Clears only the added regions. The main range set by SetSelectedRange stays.
		/// </summary>
		public void ClearSelectedRegions() {
			selectedRegions.Clear();
		}
		/// <summary>
		/// Every output starts as NaN and is filled in step by step, so a caller can tell from NaN
		/// fields how far the selection resolved: no start, a start only, or start and end.
		/// </summary>
		public void GetSelectedValues(out PointF start, out PointF end, out PointF min, out PointF max, out PointF mid) {
			start = new PointF(float.NaN, float.NaN);
			end = new PointF(float.NaN, float.NaN);
			min = new PointF(float.NaN, float.NaN);
			max = new PointF(float.NaN, float.NaN);
			mid = new PointF(float.NaN, float.NaN);
			if (float.IsNaN(xSelectedStart)) { return; }
			// The field itself is passed by ref, so for bars or a single point GetYValueAtX may
			// snap the stored selection start to the nearest data x.
			float selectedYStart = GetYValueAtX(ref xSelectedStart);
			if (float.IsNaN(selectedYStart)) { return; }
			start = new PointF(xSelectedStart, selectedYStart);
			if (float.IsNaN(xSelectedEnd)) { return; }
			float selectedYEnd = GetYValueAtX(ref xSelectedEnd);
			if (float.IsNaN(selectedYEnd)) { return; }
			end = new PointF(xSelectedEnd, selectedYEnd);
			// mid.X is always the middle of the selection. For Change, start y 5 and end y 8 give
			// mid.Y = 3.
			switch (valueAxisLabel) {
				case ChartDataSeries.ValueAxisLabelType.Change:
					mid = new PointF((xSelectedStart + xSelectedEnd) / 2, selectedYEnd - selectedYStart);
					break;
				case ChartDataSeries.ValueAxisLabelType.Average:
					// -1 means the selection starts before the first point. mid then stays NaN.
					int posStart = FindPosOnOrBefore(start.X);
					if (posStart == -1) { break; }
					float totalSum, totalCount;
					totalSum = 0;
					totalCount = 0;
					switch (type) {
						case ChartDataSeries.Type.Bar:
							// Steps x by 1 from start.X and counts only keys hit exactly. Example:
							// start 2, end 5 checks keys 2, 3, 4 and 5, skipping missing keys and
							// NaN y values.
							for (float x = start.X; x <= end.X; x++ ) {
								if (!points.ContainsKey(x))
									continue;
								PointF barPoint = points[x];
								if (float.IsNaN(barPoint.Y))
									continue;
								totalCount++;
								totalSum += points[x].Y;
							}
							if (totalCount == 0) { break; }
							mid = new PointF((xSelectedStart + xSelectedEnd) / 2, totalSum / totalCount);
							break;
						case ChartDataSeries.Type.Line:
						case ChartDataSeries.Type.Fill:
						case ChartDataSeries.Type.Step:
						case ChartDataSeries.Type.StepFill:
							// Builds an x-weighted average. Line and Fill add trapezoids, Step
							// types add rectangles at the earlier y. The widths telescope, so
							// totalCount ends as end.X - start.X. Example: Line points (0,0) and
							// (10,10) selected 0..10 give sum 50 over width 10, so mid.Y is 5; a
							// Step gives 0.
							float width = 0;
							int pos = posStart;
							PointF prev = start;
							PointF pt;
							while (pos < points.Count && points.Values[pos].X < end.X) {
								pt = points.Values[pos];
								width = pt.X - prev.X;
								if (type == ChartDataSeries.Type.Step || type == ChartDataSeries.Type.StepFill) {
									totalSum += prev.Y * width;
								} else {
									totalSum += (pt.Y + prev.Y) / 2 * width;
								}
								totalCount += width;
								prev = pt;
								pos++;
							}
							width = end.X - prev.X;
							if (type == ChartDataSeries.Type.Step || type == ChartDataSeries.Type.StepFill) {
								totalSum += prev.Y * width;
							} else {
								totalSum += (end.Y + prev.Y) / 2 * width;
							}
							totalCount += width;
							// The negated test also rejects NaN. A zero-width selection, where
							// start equals end, leaves mid as NaN.
							if (!(totalCount > 0)) { break; }
							mid = new PointF((xSelectedStart + xSelectedEnd) / 2, totalSum / totalCount);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Given an X value, find the Y value of the line at that X value.  
		/// Returns NaN if the line does not have a Y value for the X value.
		/// If the X value given does not exactly match an X value in the graph,
		/// it will be modified to the nearest matching X value in the graph.
		/// </summary>
		public float GetYValueAtX(ref float xValue) {
			if (points.Count == 0) { return float.NaN; }
			// Bars or a lone point: x snaps to a point strictly within ±0.5 of it. Example: 3.4
			// snaps to 3, but 3.5 matches neither 3 nor 4 and returns NaN.
			if (points.Count == 1 || type == ChartDataSeries.Type.Bar) {
				foreach (PointF pt in points.Values) {
					if (xValue > pt.X - 0.5 && xValue < pt.X + 0.5) {
						xValue = pt.X;
						return pt.Y;
					}
				}
			} else {
				// Walks consecutive pairs. An x before the first point or after the last returns
				// NaN, and this branch leaves xValue unchanged.
				PointF ptPrior = points.Values[0];
				for (int i = 1; i < points.Count; i++) {
					if (xValue == ptPrior.X) { return ptPrior.Y; }
					if (xValue < ptPrior.X) { break; }
					PointF ptPoint = points.Values[i];
					if (xValue == ptPoint.X) { return ptPoint.Y; }
					if (xValue < ptPoint.X) {
						// Step types hold the earlier point's y until the next x.
						if (type == ChartDataSeries.Type.Step || type == ChartDataSeries.Type.StepFill) {
							return ptPrior.Y;
						} else {
							// Linear interpolation. Example: between (0,0) and (10,20), x = 2.5
							// gives percent 0.25 and y = 5.
							float percent = (xValue - ptPrior.X) / (ptPoint.X - ptPrior.X);
							float y = ptPrior.Y + (ptPoint.Y - ptPrior.Y) * percent;
							return y;
						}
					}
					ptPrior = ptPoint;
				}
			}
			return float.NaN;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Drawing / hit detection

		/// <summary>
		/// Convert data manage coordinates to pixels.
		/// </summary>
		public Point ValueToPixel(Rectangle dataBounds, PointF value) {
			float x = value.X;
			float y = value.Y;

			// A NaN x maps to (-1, -1), and a NaN y gives Y = -1. Callers such as PaintLineData
			// treat -1 as "no position".
			if (float.IsNaN(x)) {
				return new Point(-1, -1);
			}
			int pixelX = (int)(dataBounds.Left + chart.xAxis.PixelMargin + (x - chart.XAxis.OriginValue) * chart.XAxis.PixelsPerValue);
			int pixelY = -1;
			if (!float.IsNaN(y)) {
				// Pixel y grows downward, so the value is subtracted from Bottom. Example: Bottom
				// 300, origin 0, 2 pixels per value, y = 50 gives 200. The int cast truncates
				// toward zero.
				pixelY = (int)(dataBounds.Bottom - (y - axis.OriginValue) * axis.PixelsPerValue);
			}
			return new Point(pixelX, pixelY);
		}

		/// <summary>
		/// Get the value under a mouse location.  Returns true if there is a value under the location.
		/// </summary>
		public bool HitData(Point ptMouse, out PointF value) {
			if (points.Count == 0) {
				value = new PointF(float.NaN, float.NaN);
				return false;
			}
			// Reverses ValueToPixel's x mapping to turn the mouse pixel into a data x.
			float x = (float)((ptMouse.X - chart.xAxis.Bounds.Left - chart.xAxis.PixelMargin) / chart.xAxis.PixelsPerValue + chart.xAxis.OriginValue);
			Rectangle dataBounds = chart.ChartDataRect;

			// Line path. Bars, and a series with one point, use the rectangle test further down
			// instead.
			if (type != ChartDataSeries.Type.Bar && points.Count > 1) {
				PointF ptPrior = points.Values[0];

				// look for a hit on the line using pixels
				for (int i = 1; i < points.Count; i++) {
					PointF ptPoint = points.Values[i];

					if (allowMove) {
						// movable chart, look for points
						int hitDistance = (int)(lineWidth / 2 + 4);
						Point pixelPrior = ValueToPixel(dataBounds, ptPrior);
						Point pixelPoint = ValueToPixel(dataBounds, ptPoint);
						if (ptMouse.X >= pixelPrior.X - hitDistance && ptMouse.X <= pixelPrior.X + hitDistance &&
						    ptMouse.Y >= pixelPrior.Y - hitDistance - 2 && ptMouse.Y <= pixelPrior.Y + hitDistance) {
							value = new PointF(ptPrior.X, ptPrior.Y);
							return true;
						} else if (ptMouse.X >= pixelPoint.X - hitDistance && ptMouse.X <= pixelPoint.X + hitDistance &&
						    ptMouse.Y >= pixelPoint.Y - hitDistance - 2 && ptMouse.Y <= pixelPoint.Y + hitDistance) {
							value = new PointF(ptPoint.X, ptPoint.Y);
							return true;
						}
					} else {
						// non movable
						if (x == ptPrior.X) {
							value = new PointF(x, ptPrior.Y);
							Point pixelSelect = ValueToPixel(dataBounds, value);
							return TestHitLine(ptMouse, pixelSelect, pixelSelect, ref pixelSelect);
						}
						// An x left of the first point breaks out. The bar test below doesn't run
						// for multi-point lines, so the result is a miss.
						if (x < ptPrior.X) { break; }
						if (x == ptPoint.X) {
							value = new PointF(x, ptPoint.Y);
							Point pixelSelect = ValueToPixel(dataBounds, value);
							return TestHitLine(ptMouse, pixelSelect, pixelSelect, ref pixelSelect);
						}
						if (x < ptPoint.X) {
							// Step types test the horizontal run at the earlier y, from ptPrior to
							// ptPoint.X.
							if (type == ChartDataSeries.Type.Step || type == ChartDataSeries.Type.StepFill) {
								if (allowMove) {
									// movable chart, look for points
									if (Math.Abs(x - ptPrior.X) < Math.Abs(x - ptPoint.X)) { 
										value = new PointF(ptPrior.X, ptPrior.Y);
									} else {
										value = new PointF(ptPoint.X, ptPoint.Y);
									}
								} else {
									value = new PointF(x, ptPrior.Y);
								}
								Point pixelSelect = ValueToPixel(dataBounds, value);
								Point pixelPrior = ValueToPixel(dataBounds, ptPrior);
								Point pixelPoint = ValueToPixel(dataBounds, new PointF(ptPoint.X, ptPrior.Y));
								return TestHitLine(ptMouse, pixelPrior, pixelPoint, ref pixelSelect);
							} else {
								// Fraction of the way from ptPrior to ptPoint, used to interpolate
								// y on the straight segment.
								float percent = (x - ptPrior.X) / (ptPoint.X - ptPrior.X);
								if (allowMove) {
									// movable chart, attempt to stick to anchor points
									if (percent < 0.5) {
										percent = 0f;
										x = ptPrior.X;
									} else {
										percent = 100f;
										x = ptPoint.X;
									}
								}
								float y = ptPrior.Y + (ptPoint.Y - ptPrior.Y) * percent;
								value = new PointF(x, y);
								Point pixelSelect = ValueToPixel(dataBounds, value);
								Point pixelPrior = ValueToPixel(dataBounds, ptPrior);
								Point pixelPoint = ValueToPixel(dataBounds, ptPoint);
								return TestHitLine(ptMouse, pixelPrior, pixelPoint, ref pixelSelect);
							}
						}
					}
					ptPrior = ptPoint;
				}
			}

			// Look for a hit in the bars
			if (points.Count == 1 || type == ChartDataSeries.Type.Bar) {
				// Bars stand on the y = 0 line. Values below zero draw downward, so their top and
				// height are flipped before the test.
				int yZeroPixel = ValueToPixel(dataBounds, new PointF(0, 0)).Y;
				int barStart, barWidth;
				GetBarLocation(out barStart, out barWidth);
				for (int i = 0; i < points.Count; i++) {
					PointF ptPoint = points.Values[i];
					Point pixelPoint = ValueToPixel(dataBounds, ptPoint);
					int left = pixelPoint.X + barStart;
					int right = left + barWidth;
					int top = pixelPoint.Y;
					int height = yZeroPixel - pixelPoint.Y;
					if (pixelPoint.Y > yZeroPixel) {
						top = yZeroPixel;
						height = -height;
					}
					// Strict comparisons, so a mouse exactly on a bar's edge pixel is not a hit
					// here, although PaintBarData counts it for the hover cursor.
					if (ptMouse.X > left && ptMouse.X < right &&
						ptMouse.Y > top && ptMouse.Y < top + height) {
						value = new PointF(ptPoint.X, ptPoint.Y);
						return true;
					}
				}
			}
			value = new PointF(float.NaN, float.NaN);
			return false;
		}

		/// <summary>
		/// Draw the chart data.
		/// </summary>
		public ChartBase.CursorType Paint(Graphics graphics, bool bPrinting) {
			ChartBase.CursorType cursorType = ChartBase.CursorType.Default;
			// The cursor shape comes from where the mouse is at paint time, so painting also works
			// as hover detection.
			Point ptMouse = chart.PointToClient(Cursor.Position);
			Rectangle dataBounds = chart.ChartDataRect;

			graphics.SetClip(dataBounds);

			// At most one branch runs. A single point always draws as a bar, and an empty non-bar
			// series draws nothing.
			if (type != ChartDataSeries.Type.Bar && points.Count > 1) {
				cursorType = PaintLineData(graphics, dataBounds, ptMouse, bPrinting);
			}
			if (points.Count == 1 || type == ChartDataSeries.Type.Bar) {
				cursorType = PaintBarData(graphics, dataBounds, ptMouse, bPrinting);
			}
			// Clip returns to the chart's full draw rectangle for whatever the chart paints next.
			graphics.SetClip(chart.DrawRectangle);
			return cursorType;
		}

		public void PaintSelected(Graphics graphics, Point pixel) {
			Brush brush = new SolidBrush(lineColor);
			// With lineWidth 1 the square is 3 pixels each side of the centre, 6×6 in all.
			int dotsize = (int)(lineWidth / 2 + 3);
			graphics.FillRectangle(brush, pixel.X - dotsize, pixel.Y - dotsize, dotsize * 2, dotsize * 2);
			brush.Dispose();
		}
		/// <summary>
		/// Needs at least two points, because it reads Values[0] and draws one segment per
		/// following point. It switches between the normal and selected brush and pen at each
		/// selected region's pixel boundaries, splitting a segment where a boundary falls inside
		/// it.
		/// </summary>
		private ChartBase.CursorType PaintLineData(Graphics graphics, Rectangle dataBounds, Point ptMouse, bool bPrinting) {
			ChartBase.CursorType cursorType = ChartBase.CursorType.Default;
			Point pixelZero = ValueToPixel(dataBounds, new PointF(0, 0));

			int yZero = pixelZero.Y;
			Brush fillBrush = new SolidBrush(fillColor);
			Brush selectedBrush = new SolidBrush(selectedColor);
			Pen linePen = new Pen(lineColor, lineWidth);
			linePen.StartCap = LineCap.Round;
			linePen.EndCap = LineCap.Round;
			Pen selectedPen = new Pen(lineColor, lineWidth + 1);
			selectedPen.StartCap = LineCap.Round;
			selectedPen.EndCap = LineCap.Round;

			// Draw the selected regions
			IList<float[]> selectedRegions;
			GetSelectedRegions(out selectedRegions);
			int iRegion = 0;
			// Sentinel values: with no regions, no point's pixel x can pass the start test, so
			// everything draws unselected.
			Point pixelSelectStart = new Point(int.MaxValue, int.MaxValue);
			Point pixelSelectEnd = new Point(int.MinValue, int.MinValue);
			if (iRegion < selectedRegions.Count) {
				float[] range = selectedRegions[iRegion];
				float startX = range[0];
				float endX = range[1];
				// Local copies are passed by ref, so snapping doesn't change the region arrays.
				pixelSelectStart = this.ValueToPixel(dataBounds, new PointF(startX, GetYValueAtX(ref startX)));
				pixelSelectEnd = this.ValueToPixel(dataBounds, new PointF(endX, GetYValueAtX(ref endX)));
			}

			Point ptHitLine = new Point(-1, -1);

			PointF ptPrior = points.Values[0];
			Point pixelPrior = ValueToPixel(dataBounds, ptPrior);
			Brush useFillBrush = fillBrush;
			Pen usePen = linePen;
			// If the first point is already past the first region's start, drawing begins in the
			// selected style.
			if (pixelPrior.X > pixelSelectStart.X) {
				useFillBrush = selectedBrush;
				usePen = selectedPen;
			}
			Point pixelSelStart = this.ValueToPixel(dataBounds, new PointF(xSelectedStart, 0));
			int xPixelSelStart = pixelSelStart.X;
			// A NaN selection end gives -1 from ValueToPixel, which the MovePoint test below reads
			// as "no end".
			int xPixelSelEnd = this.ValueToPixel(dataBounds, new PointF(xSelectedEnd, 0)).X;


			Brush anchorBrush = null;
			int dotsize = (int)(lineWidth / 2 + 3);
			if (allowMove) {
				anchorBrush = new SolidBrush(Color.FromArgb(120, lineColor));
			}
			for (int i = 1; i < points.Count; i++) {
				if (allowMove) {
					graphics.FillRectangle(anchorBrush, pixelPrior.X - dotsize, pixelPrior.Y - dotsize, dotsize * 2, dotsize * 2);
				}

				Point pixelSegStart = new Point(pixelPrior.X, pixelPrior.Y);
				PointF ptPoint = points.Values[i];
				Point pixelPoint = ValueToPixel(dataBounds, ptPoint);

				// Draw colors of chart splines (alternating color of selected / not selected)
				bool done = true;
				// Handles every region boundary inside this segment's pixel x span. A start
				// switches to the selected style, an end switches back and loads the next region.
				// It loops while a boundary was handled, so several short regions inside one wide
				// segment each get split out. The boundary pixels lie on the curve, so partial
				// pieces follow it.
				while (done && iRegion < selectedRegions.Count) {
					done = false;
					if (useFillBrush == fillBrush && pixelSelectStart.X >= pixelPrior.X
						&& pixelSelectStart.X <= pixelPoint.X) {
						done = true;

						if (PaintSegment(graphics, useFillBrush, usePen,
								 yZero, pixelPrior, pixelSelectStart)) {
							pixelPrior = pixelSelectStart;
						}
						useFillBrush = selectedBrush;
						usePen = selectedPen;

					}

					if (useFillBrush == selectedBrush && pixelSelectEnd.X >= pixelPrior.X
						&& pixelSelectEnd.X <= pixelPoint.X) {
						done = true;

						if (PaintSegment(graphics, useFillBrush, usePen,
								 yZero, pixelPrior, pixelSelectEnd)) {
							pixelPrior = pixelSelectEnd;
						}

						useFillBrush = fillBrush;
						usePen = linePen;

						iRegion++;
						if (iRegion < selectedRegions.Count) {
							float[] range = selectedRegions[iRegion];
							float startX = range[0];
							float endX = range[1];

							pixelSelectStart = this.ValueToPixel(dataBounds, new PointF(startX, GetYValueAtX(ref startX)));
							pixelSelectEnd = this.ValueToPixel(dataBounds, new PointF(endX, GetYValueAtX(ref endX)));
						}
					}
				}


				// Draws what is left of the segment, from the last boundary (or the earlier point)
				// to this point.
				bool endSegment = PaintSegment(graphics, useFillBrush, usePen, yZero,
								   pixelPrior, pixelPoint);

				// Check for mouse hit
				if (ptHitLine.X == -1) {
					Point pixelPointPrior = pixelPoint;
					if (type != ChartDataSeries.Type.Fill && type != ChartDataSeries.Type.Line) {
						pixelPointPrior = new Point(pixelPoint.X, pixelSegStart.Y);
					}
					if (TestHitLine(ptMouse, pixelSegStart, pixelPointPrior, ref ptHitLine)) {
						// A hit on the selected start pixel, or inside the selected pixel span, on
						// a movable chart shows MovePoint. Any other hit shows Select.
						bool segmentSelection = allowMove && xPixelSelStart != -1 &&
							(ptHitLine.X == xPixelSelStart ||
							 (xPixelSelEnd != -1 && (ptHitLine.X >= xPixelSelStart && ptHitLine.X <= xPixelSelEnd)));
						if (segmentSelection) {
							cursorType = ChartBase.CursorType.MovePoint;
						} else {
							cursorType = ChartBase.CursorType.Select;
						}
					}
				}


				// When we proceed to the next segment don't forget to carry pixelPoint forward
				ptPrior = ptPoint;
				// PaintSegment returns false only when the two pixels are equal, and pixelPrior is
				// then left as it is.
				if (endSegment) {
					pixelPrior = pixelPoint;
				}
			}
			if (allowMove) {
				graphics.FillRectangle(anchorBrush, pixelPrior.X - dotsize, pixelPrior.Y - dotsize, dotsize * 2, dotsize * 2);
			}
			if (anchorBrush != null) { anchorBrush.Dispose(); }

			// Drawn after all segments so the hover marker sits on top of the line and fills.
			if (ptHitLine.X != -1) { PaintSelected(graphics, ptHitLine); }
			selectedPen.Dispose();
			linePen.Dispose();
			selectedBrush.Dispose();
			fillBrush.Dispose();
			return cursorType;
		}
		/// <summary>
		/// Each bar is centred on its x pixel and fills from its value to the zero line. A vertical
		/// line marks its right edge and a horizontal line its top.
		/// </summary>
		private ChartBase.CursorType PaintBarData(Graphics graphics, Rectangle dataBounds, Point ptMouse, bool bPrinting) {
			ChartBase.CursorType cursorType = ChartBase.CursorType.Default;
			int yZeroPixel = ValueToPixel(dataBounds, new PointF(0, 0)).Y;

			int barStart, barWidth;
			GetBarLocation(out barStart, out barWidth);

			Brush fillBrush = new SolidBrush(fillColor);
			Brush selectedBrush = new SolidBrush(selectedColor);
			Pen linePen = new Pen(lineColor, lineWidth);
			linePen.StartCap = LineCap.Round;
			linePen.EndCap = LineCap.Round;
			Pen selectedPen = new Pen(lineColor, lineWidth + 1);
			selectedPen.StartCap = LineCap.Round;
			selectedPen.EndCap = LineCap.Round;

			IList<float[]> selectedRegions;
			GetSelectedRegions(out selectedRegions);

			for (int i = 0; i < points.Count; i++) {
				PointF point = points.Values[i];
				Point pixelPoint = ValueToPixel(dataBounds, point);
				int left = pixelPoint.X + barStart;
				int right = left + barWidth;
				int top = pixelPoint.Y;
				// Example: value pixel 100 with zero at 200 gives top 100, height 100. A negative
				// value at pixel 250 flips to top 200, height 50.
				int height = yZeroPixel - pixelPoint.Y;
				if (pixelPoint.Y > yZeroPixel) {
					top = yZeroPixel;
					height = -height;
				}

				// Check if current bar is inside selection
				bool bInSelectedRegion = false;
				for (int j = 0; j < selectedRegions.Count; j++) {
					float[] range = selectedRegions[j];
					if (point.X >= range[0] && point.X <= range[1]) {
						bInSelectedRegion = true;
						break;
					}
				}
				// A single-x selection is never in the region list, so it is matched here by exact
				// x.
				if (!bInSelectedRegion && point.X == xSelectedStart) {
					bInSelectedRegion = true;
				}

				if (bInSelectedRegion) {
					graphics.FillRectangle(selectedBrush, left, top, barWidth, height);
					graphics.DrawLine(selectedPen, right, pixelPoint.Y, right, yZeroPixel);
				} else {
					graphics.FillRectangle(fillBrush, left, top, barWidth, height);
					graphics.DrawLine(linePen, right, pixelPoint.Y, right, yZeroPixel);
				}
				// hit
				if (ptMouse.X >= left && ptMouse.X <= right &&
					ptMouse.Y >= top && ptMouse.Y <= top + height) {
					cursorType = ChartBase.CursorType.Select;
					linePen.StartCap = LineCap.NoAnchor;
					linePen.EndCap = LineCap.Square;
					linePen.Width = lineWidth + 3;
				}
				graphics.DrawLine(linePen, left, pixelPoint.Y, right, pixelPoint.Y);
				linePen.StartCap = LineCap.Round;
				linePen.EndCap = LineCap.Round;
				linePen.Width = lineWidth;
			}
			selectedPen.Dispose();
			linePen.Dispose();
			selectedBrush.Dispose();
			fillBrush.Dispose();
			return cursorType;
		}


		/// <summary>
		/// Draw a line segment in the given pen and color.
		/// </summary>
		bool PaintSegment(Graphics graphics, Brush brush, Pen pen, int yZero, Point pixelPrior, Point pixelPoint) {
			// Equal start and end pixels draw nothing and return false, which callers use to
			// decide whether to advance.
			if (pixelPoint.X == pixelPrior.X && Math.Abs(pixelPoint.Y - pixelPrior.Y) < 1) {
				return false;
			}

			// fill in the back of it
			if (type == ChartDataSeries.Type.Fill || type == ChartDataSeries.Type.StepFill) {
				Point[] ptsPolygon = new Point[4];
				ptsPolygon[0].X = pixelPrior.X;
				ptsPolygon[0].Y = yZero;
				ptsPolygon[1].X = pixelPrior.X;
				ptsPolygon[1].Y = pixelPrior.Y;
				ptsPolygon[2].X = pixelPoint.X;
				if (type == ChartDataSeries.Type.Fill) {
					ptsPolygon[2].Y = pixelPoint.Y;
				} else {
					ptsPolygon[2].Y = pixelPrior.Y;
				}
				ptsPolygon[3].X = pixelPoint.X;
				ptsPolygon[3].Y = yZero;
				graphics.FillPolygon(brush, ptsPolygon);
			}

			// Antialiasing is turned on only for these lines, and the finally block restores the
			// caller's mode even if drawing throws.
			SmoothingMode oldMode = graphics.SmoothingMode;
			try {
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				if (type == ChartDataSeries.Type.Fill || type == ChartDataSeries.Type.Line) {
					graphics.DrawLine(pen, pixelPrior, pixelPoint);
				} else {
					// Step types draw a horizontal run at the earlier y, then a vertical rise at
					// the new x.
					Point pixelSegSplit = new Point(pixelPoint.X, pixelPrior.Y);
					graphics.DrawLine(pen, pixelPrior, pixelSegSplit);
					graphics.DrawLine(pen, pixelSegSplit, pixelPoint);
				}
			} finally {
				graphics.SmoothingMode = oldMode;
			}
			return true;
		}
		/// <summary>
		/// On a hit, pixelSelect gets the snapped pixel. On a miss it is left unchanged.
		/// </summary>
		bool TestHitLine(Point ptMouse, Point pixelPrior, Point pixelPoint, ref Point pixelSelect) {
			if (allowMove) {
				// movable chart, look for points
				int hitDistance = (int)(lineWidth / 2 + 4);
				if (ptMouse.X >= pixelPrior.X - hitDistance && ptMouse.X <= pixelPrior.X + hitDistance &&
				    ptMouse.Y >= pixelPrior.Y - hitDistance - 2 && ptMouse.Y <= pixelPrior.Y + hitDistance) {
					pixelSelect = new Point(pixelPrior.X, pixelPrior.Y);
					return true;
				} else if (ptMouse.X >= pixelPoint.X - hitDistance && ptMouse.X <= pixelPoint.X + hitDistance &&
				    ptMouse.Y >= pixelPoint.Y - hitDistance - 2 && ptMouse.Y <= pixelPoint.Y + hitDistance) {
					pixelSelect = new Point(pixelPoint.X, pixelPoint.Y);
					return true;
				}
				return false;
			}
			// A mouse exactly on the start pixel column hits within lineWidth/2 + 5 pixels
			// vertically, which also covers zero-length segments.
			if (ptMouse.X == pixelPrior.X) {
				int hitDistance = (int)(lineWidth / 2 + 5);
				if (ptMouse.Y >= pixelPrior.Y - hitDistance && ptMouse.Y <= pixelPrior.Y + hitDistance) {
					pixelSelect = new Point(pixelPrior.X, pixelPrior.Y);
					return true;
				}
			} else if (ptMouse.X > pixelPrior.X && ptMouse.X <= pixelPoint.X) {
				float hitDistance = lineWidth / 2 + 2;
				PointF pt = new PointF(ptMouse.X, ptMouse.Y);
				PointF p0 = new PointF(pixelPrior.X, pixelPrior.Y);
				PointF p1 = new PointF(pixelPoint.X, pixelPoint.Y);
				// Takes the line's y at mouse x ± hitDistance and uses that band, so steep
				// segments get a taller target.
				float percentMin = (pt.X - p0.X - hitDistance) / (p1.X - p0.X);
				float yHitMin = p0.Y + (p1.Y - p0.Y) * percentMin;
				float percentMax = (pt.X - p0.X + hitDistance) / (p1.X - p0.X);
				float yHitMax = p0.Y + (p1.Y - p0.Y) * percentMax;
				float yMin = Math.Min(yHitMin, yHitMax);
				float yMax = Math.Max(yHitMin, yHitMax);
				float yRange = yMax - yMin;
				// The band is widened to at least lineWidth + 6. Example: a flat line at y 100,
				// width 1, becomes 96.5..103.5, so mouse y 103 hits and snaps to 100.
				if (yRange < lineWidth + 6) {
					yMin -= ((lineWidth + 6) - yRange) / 2;
					yMax += ((lineWidth + 6) - yRange) / 2;
				}
				if (ptMouse.Y >= yMin && ptMouse.Y <= yMax) {
					float percent = (pt.X - p0.X) / (p1.X - p0.X);
					int yPixel = (int)(p0.Y + (p1.Y - p0.Y) * percent);
					pixelSelect = new Point(ptMouse.X, yPixel);
					return true;
				}
			}
			return false;
		}
		private void GetBarLocation(out int barStart, out int barWidth) {
			// Truncates the scale. Example: 20 pixels per value gives width 17 starting at -8. A
			// scale of 4 gives width 2 at -1, 2 gives 1 at 0, and anything under 2, including 0,
			// gives 1 at 0.
			barWidth = (int)chart.XAxis.PixelsPerValue;
			barStart = -barWidth / 2;
			if (barWidth > 5) {
				barWidth -= 3;
				barStart += 2;
			} else if (barWidth > 2) {
				barWidth -= 2;
				barStart += 1;
			} else if (barWidth > 1) {
				barWidth -= 1;
				barStart = 0;
			} else {
				barWidth = 1;
				barStart = 0;
			}
		}
		#endregion

		///////////////////////////////////////////////////////////////////////
		#region Private methods

		/// <summary>
		/// Given an x value, find the position that the value either matches
		/// or is just previous to.  Returns -1 if no value found.
		/// </summary>
		private int FindPosOnOrBefore(float xVal) {
			// If data is bad, return no data
			if (points.Count == 0) { return -1; }

			// If precedes range entirely, return no data
			if (xVal < points.Keys[0]) { return -1; }

			// Standard binary search
			int l = 0;
			int idx = 0;
			int r = points.Count - 1;
			// Binary search over the keys. After a miss, idx is the last probe, stepped back one
			// if its key is not below xVal. Example: keys 0, 10, 20 and xVal 15 probe index 1,
			// then 2, then step back to return 1.
			while (l <= r) {
				idx = (l + r) / 2;
				if (points.Keys[idx] > xVal) {
					r = idx - 1;
				} else if (points.Keys[idx] < xVal) {
					l = idx + 1;
				} else {
					return idx;
				}
			}

			// Didn't find an exact match, figure out the next closest one prior
			if (points.Keys[idx] >= xVal && idx > 0) { idx--; }

			// This should never happen, we checked earlier to make sure we didn't precede this data
			if (points.Keys[idx] >= xVal) {
				throw new Exception("FindPosOnOrBefore: Didn't find element properly.");
			}

			return idx;
		}
		#endregion
	}
}
