/*
 * Lays out the text labels of a horizontal axis panel in one of three ways: wrapped into a fixed
 * category width, unrotated at given bounds with stagger offsets, or rotated about an anchor
 * through a render transform. Each batch method walks GetLabels() with a running index that also
 * selects the matching labelBounds entry or model label position. Each batch method hands every
 * element to a single-label arrange method, which first turns it into a TextBlock and applies the
 * model's font. GetLabel resolves a label's display string, and the measuring helpers take widths
 * from FontUtil and heights from the model's font-size lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using Infragistics; 

namespace Infragistics.Controls.Charts 
{ 
	internal class HorizontalSmartAxisLabelPanelView : HorizontalAxisLabelPanelBaseView
	{

		
		#region Constructor
		public HorizontalSmartAxisLabelPanelView(HorizontalSmartAxisLabelPanel model)
			: base(model)
		{
			// Keeps a typed reference so font, margins, viewport and label positions can be read
			// without casting the base Model.
			HorizontalSmartAxisModel = model;

		}
		#endregion 

		#region Properties
		protected HorizontalSmartAxisLabelPanel HorizontalSmartAxisModel { get; set; }

		#endregion 
		#region Methods
		internal Rect GetSeriesViewerViewContainer()
		{
			return Model.Axis.SeriesViewer.View.GetContentArea();
		}

		#region Rendering methods

		/// <summary>
		/// Returns the text unchanged whatever availableWidth is, so no trimming happens in this
		/// view.
		/// </summary>
		internal override string TrimTextBlock(TextBlock textblock, double availableWidth)
		{
			return textblock.Text;
		}
		private void SetTextBlockFont(TextBlock tb, FontInfo fontInfo)
		{
			tb.FontFamily = fontInfo.FontFamily;

			// A negative ActualFontSize leaves the TextBlock's current size alone; the remaining
			// properties are read through .Value, so fontInfo must carry style, stretch, line
			// height and weight.
			if (HorizontalSmartAxisModel.ActualFontSize >= 0)
			{
				tb.FontSize = (double)HorizontalSmartAxisModel.ActualFontSize;
			}
			tb.FontStyle = fontInfo.FontStyle.Value;
			tb.FontStretch = fontInfo.FontStretch.Value;
			tb.LineHeight = (double)fontInfo.LineHeight.Value;
			tb.FontWeight = fontInfo.FontWeight.Value;
		}
		/// <summary>
		/// Tries, in order: a plain string, a content control's template binding, the axis-level
		/// label template, the axis's own GetLabel result if it is a string, and finally ToString.
		/// </summary>
		internal string GetLabel(object label)
		{
			if (label is string)
			{
				return (string)label;
			}
			// Get the text of this label, if it's a content control with a data template
			ContentControl cc = label as ContentControl;

			if (cc != null && cc.ContentTemplate != null)
			{
				// Only content that is an AxisItemDataContext is formatted through its template;
				// anything else falls through to the later cases.
				AxisItemDataContext competeItem = cc.Content as AxisItemDataContext;
				if (competeItem != null)
				{
					// A fresh copy of the template is loaded only to read its Text binding, whose
					// path and StringFormat are then applied by hand to the item.
					TextBlock textBlock = cc.ContentTemplate.LoadContent() as TextBlock;
					if (textBlock != null)
					{
						// if it's a property path, then we'll convert that to a simple property path so we can format the data 
						BindingExpression be = textBlock.GetBindingExpression(TextBlock.TextProperty);
						if (be != null && be.ParentBinding != null)
						{
							PropertyPath path = be.ParentBinding.Path;
							string format = be.ParentBinding.StringFormat;
							StringFormatter formatter = new StringFormatter() { FormatString = format };
							// takes the series or item -- Item.Price or Title
							object value = StringFormatter.GetPropertyValue(competeItem, path.Path);
							return formatter.Format(value);
						}
					}
				}

			}
			// smartaxes handle axis-level data templates too
			if (cc == null && Model.Axis.Label is DataTemplate)
			{
				TextBlock textBlock = ((DataTemplate)Model.Axis.Label).LoadContent() as TextBlock;
				if (textBlock != null)
				{
					// if it's a property path, then we'll convert that to a simple property path so we can format the data 
					BindingExpression be = textBlock.GetBindingExpression(TextBlock.TextProperty);
					if (be != null && be.ParentBinding != null)
					{
						string path = be.ParentBinding.Path.Path;
						string format = be.ParentBinding.StringFormat;

						// The path is evaluated against the raw label rather than an item wrapper,
						// so "Item.Price" becomes "Price" by removing its first five characters.
						if (path.StartsWith("Item."))
						{
							path = path.Remove(0, 5);
						}

						StringFormatter formatter = new StringFormatter() { FormatString = format };
						// takes the series or item -- Item.Price or Title
						object value = StringFormatter.GetPropertyValue(label, path);
						return formatter.Format(value);
					}
				}

			}

			object text = this.Model.Axis.GetLabel(label);
			if (text is string) return (string)text;

			return label.ToString();
		}
		private TextBlock ConvertToTextBlock(FrameworkElement element)
		{
			if (element is TextBlock)
			{
				return (TextBlock)element;
			}
			// For a ContentControl this returns a new TextBlock loaded from the axis template
			// rather than the element itself.
			if (element is ContentControl && Model.Axis.Label is DataTemplate)
			{
				return ((DataTemplate)Model.Axis.Label).LoadContent() as TextBlock;
			}
			return null;
		}
		internal void ArrangeTextblockWithoutRotation(FrameworkElement element, int index, Rect arrangeBounds, bool useWrapping)
		{
			Rect rect;
			TextBlock textBlock = ConvertToTextBlock(element);
			if (textBlock != null)
			{
				this.SetTextBlockFont(textBlock, HorizontalSmartAxisModel.Font);
				textBlock.TextWrapping = useWrapping ? TextWrapping.Wrap : TextWrapping.NoWrap;
			}

			// When wrapping, the label fills the whole bounds; otherwise it keeps its desired size
			// at the bounds' origin, and infinite bounds make that measure unconstrained.
			if (useWrapping)
			{
				element.Measure(arrangeBounds.Size());
				rect = new Rect(arrangeBounds.X, arrangeBounds.Y, arrangeBounds.Width, arrangeBounds.Height);
			}
			else
			{
				element .Measure(arrangeBounds.Size()); 
				rect = new Rect(arrangeBounds.X, arrangeBounds.Y, element.DesiredSize.Width, element.DesiredSize.Height) ;
			}
			// don't want alignment stretch
			element	.VerticalAlignment = VerticalAlignment.Top;
			element .Visibility = Visibility.Visible;
			// Clears any rotation transform left from an earlier rotated layout.
			element .RenderTransform = null;

			element	.Arrange(rect);
		}
		internal void ArrangeTextblockWithRotation (FrameworkElement textBlock, int index, double angle,  double anchor, FontInfo font, double fontHeight)
		{
			TextBlock tb = ConvertToTextBlock(textBlock);
			this.SetTextBlockFont( tb, HorizontalSmartAxisModel.Font);
			tb.TextWrapping = TextWrapping .NoWrap ;

			// Measuring with infinite space gives the full single-line size; the label is arranged
			// at the origin and placed entirely by its render transform.
			textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			
			SetRotationTransform(textBlock, angle, index, anchor, font, fontHeight);
			textBlock.Visibility = Visibility.Visible;
			textBlock.Arrange(new Rect( 0, 0 ,textBlock.DesiredSize.Width, textBlock.DesiredSize.Height));
		}
		private void SetRotationTransform(FrameworkElement textBlock, double angle, int index,  double anchorX, FontInfo font, double fontHeight)
		{
			// Since anchor.Y is TopMargin, y works out to LabelViewport.Top + ResolveTopMargin() +
			// TopMargin.
			Point anchor = new Point( anchorX, HorizontalSmartAxisModel.TopMargin);
			double y = HorizontalSmartAxisModel.LabelViewport.Top + this.HorizontalSmartAxisModel.ResolveTopMargin() +  anchor.Y ; 
			//Make this as an anchor point for transforms

			TransformGroup group = new TransformGroup();
			TranslateTransform translateTransform = new TranslateTransform();
			RotateTransform rotateTransform = new RotateTransform();               
			double degrees = angle;
			// For angles in (0, 90] the text starts at the anchor, shifted by half the font height
			// times the sine; e.g. 45° with fontHeight 20 gives X ≈ anchor − 7.07 and rotation 45.
			// Otherwise the measured width is subtracted; e.g. −45°, width 60, fontHeight 20 gives
			// X ≈ anchor − 52.93 and rotation 135.
			if (degrees > 0 && degrees <= 90)
			{
				translateTransform.X = anchor.X - fontHeight / 2 * Math.Sin(degrees * Math.PI / 180);
				rotateTransform.Angle = degrees;
			}
			else
			{
				string label = textBlock is TextBlock ? ((TextBlock)textBlock).Text : GetLabel(textBlock);
				double width = FontUtil.MeasureStringWidth(label, font);
				translateTransform.X = anchor.X  - width + fontHeight / 2 * Math.Cos(degrees * Math.PI / 180);
				rotateTransform.Angle = degrees + 180;
			}
			translateTransform.Y = y;
			rotateTransform.CenterX = anchor.X;
			rotateTransform.CenterY = y + fontHeight / 2;
			// The translate is added before the rotate, so it is applied first and the rotation
			// then turns about (anchor.X, y + fontHeight / 2).
			group.Children.Add(translateTransform);
			group.Children.Add(rotateTransform);
			textBlock.RenderTransform = group;
		} 

		internal void ArrangeTextBlocksForWrapping(List<Rect> labelBounds, Size labelSize, double availableCategoryWidth)
		{
			int i = 0;
			foreach (FrameworkElement item in this.GetLabels())
			{
				// Centres a box of availableCategoryWidth on the label position, e.g. position 100
				// and width 40 give x = 80; labelBounds needs an entry for every label returned.
				double x = this.HorizontalSmartAxisModel.GetLabelPosition( i) - availableCategoryWidth / 2;
				double y = labelBounds[i].Y;
				double width = availableCategoryWidth ;
				double height = labelSize.Height ;
				Rect pos = new Rect(x, y, width, height);
				this.ArrangeTextblockWithoutRotation(item, i, pos, true);
				i++;
			}
		}

		internal void ArrangeTextblocskWithoutRotation(List<Rect> labelBounds, double fontHeight)
		{
			int i = 0;
			foreach (FrameworkElement item in this.GetLabels())
			{
				double x = labelBounds[i].X;
				// Stagger offset: with two levels, labels 1, 3, 5… drop one font height below
				// labels 0, 2, 4….
				double y = labelBounds[i].Y + HorizontalSmartAxisModel.LabelViewport.Top + fontHeight * (i % HorizontalSmartAxisModel.ActualNumberOfStaggerLevels);
				double width = Double.PositiveInfinity;
				double height = Double.PositiveInfinity;
				Rect rect = new Rect(x, y , width , height); 
				this.ArrangeTextblockWithoutRotation(item, i, rect, false);
				i++;
			}
		} 
		internal void ArrangeTextblocksWithRotation(FontInfo font, double fontHeight, double availableHeight)
		{
			// A zero available height collapses every label instead of arranging any.
			if (availableHeight == 0)
			{
				HideAllLabels();
				return;
			}
			int index = 0;
			foreach (FrameworkElement item in this.GetLabels())
			{
				this.ArrangeTextblockWithRotation(item, index, HorizontalSmartAxisModel.ActualAngle, HorizontalSmartAxisModel.GetLabelPosition(index), font, fontHeight);
				index++;
			}
		}
		internal void HideAllLabels()
		{
			foreach (FrameworkElement item in this.GetLabels())
			{
				item.Visibility = Visibility.Collapsed;
			}
		}	
		internal List<string> SplitString(string label, char[] delimiters)
		{
			string[] split = FontUtil.SplitString(label, delimiters);
			// Copies the split pieces into a new list that callers can modify.
			List<string> list = new List<string> (split ); 
			return list;
		} 
		internal Size GetEmptySize()
		{
			return Size.Empty;
		}
		internal double MeasureStringWidth(string text,FontInfo fontInfo)
		{
			return FontUtil.MeasureStringWidth(text, fontInfo);
		}
		internal double MeasureStringHeight(string text, FontInfo fontInfo)
		{
			// The text is ignored; height comes only from the font size, truncated to int, so 12.7
			// is looked up as 12.
			return HorizontalSmartAxisModel.FetchFontHeightForFontSize((int) fontInfo.FontSize.Value);
		}
		internal double MeasureStringHeight(string text, double fontSize)
		{
			return HorizontalSmartAxisModel.FetchFontHeightForFontSize((int)fontSize );
		}
		/// <summary>
		/// Combines the FontUtil width with the looked-up height in a rect at the origin.
		/// </summary>
		internal Rect MeasureString(string text, FontInfo fontInfo)
		{
			double width = FontUtil.MeasureStringWidth(text, fontInfo);
			double height = HorizontalSmartAxisModel.FetchFontHeightForFontSize((int)fontInfo.FontSize.Value) ;
			return new Rect ( 0, 0,width , height);  
		}			
		#endregion 
		#endregion 
	} 
}
