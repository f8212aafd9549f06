/*
 * Builds a self-contained HTML report of a tool database and saves it to a file. CreateReport
 * writes the head, with its CSS and two small JavaScript toggles, then a header band with
 * workspace, tool, logos, counts and date. AppendStatistics then adds an optional statistics
 * block, followed by one block per group of view keys: a thumbnail, a clickable overlay and an
 * image map whose areas carry hover titles. Every image is embedded as a base64 data URI, so the
 * HTML needs no side files. WPF visuals such as logos, graphs, the confusion matrix and overlays
 * are built inside Application.Current.Dispatcher.Invoke, and VisualToFrame freezes its result so
 * the frame can be encoded after the dispatcher call returns. The public properties set in the
 * constructor control thumbnail width, captions, labels, statistics and whether views are listed
 * one by one or as whole samples.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Web.UI;
using System.Xml;
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Training.UI;
using PluginResources.ReportCreator;
using BeldeVia.UI;
using PngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;
using JpegBitmapEncoder = System.Windows.Media.Imaging.JpegBitmapEncoder;
using RenderTargetBitmap = System.Windows.Media.Imaging.RenderTargetBitmap;

namespace BeldeVia.Training.UI
{
    using Size = System.Windows.Size;
    using Rect = System.Windows.Rect;

    public partial class ReportCreatorControl : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// Text form of ImageWidth for the UI. A width of 0 reads back as the localized Original
        /// string, and that exact string sets 0. Any other text must parse as an unsigned integer,
        /// so '320' sets 320, while '-5' or 'abc' makes uint.Parse throw.
        /// </summary>
        public string ImageWidthString
        {
            get {
                if (ImageWidth != 0) {
                    return ImageWidth.ToString();
                } else {
                    return ResourcesReportCreator.Original;
                }
            }
            set {
                if (value == ResourcesReportCreator.Original) {
                    ImageWidth = 0;
                } else {
                    ImageWidth = uint.Parse(value);
                }
            }
        }

        /// <summary>
        /// Thumbnail width in pixels, where 0 keeps the original size. With 0, no width attribute
        /// is written on the thumbnail and the overlay scale stays 1. The value is also passed to
        /// GetViewImage when the thumbnail is fetched.
        /// </summary>
        public uint ImageWidth { get; set; }
        /// <summary>
        /// When true, each view block gets a caption with its key and, for trained views, a trained
        /// marker. When false, the key goes into the block's title tooltip instead.
        /// </summary>
        public bool ShowFileNames { get; set; }
        /// <summary>
        /// Decides whether CreateReport calls AppendStatistics. The constructor leaves it false, so
        /// statistics are off unless set.
        /// </summary>
        public bool ShowStatistics { get; set; }
        /// <summary>
        /// Copied into the DrawingContext shared by every overlay image of one report.
        /// </summary>
        public bool ShowLabels { get; set; }
        /// <summary>
        /// When true, each view is listed on its own, split into training and test sets, with areas
        /// in view coordinates. When false, keys are grouped by sample name and the whole image is
        /// shown with the areas of all its views.
        /// </summary>
        public bool Focused { get; set; }
        
        /// <summary>
        /// Sets the defaults a report uses unless they are changed: captions on, per-view mode and
        /// 320-pixel thumbnails, with statistics and labels left off. DataContext is the control
        /// itself, so its XAML binds directly to these properties.
        /// </summary>
        public ReportCreatorControl()
        {
            InitializeComponent();
            ShowFileNames = true;
            Focused = true;
            ImageWidth = 320;
            DataContext = this;
        }

        /// <summary>
        /// Renders an element that need not sit in any window into a frozen bitmap frame. It must
        /// run on the UI thread; every caller here reaches it from inside a Dispatcher.Invoke.
        /// </summary>
        private BitmapFrame VisualToFrame(FrameworkElement visual, Size size) {
            //Calculate the Window
            visual.Measure(size);
            // Arranging at DesiredSize gives the element exactly its measured size, which the
            // bitmap below then uses as its pixel size.
            visual.Arrange(new Rect(visual.DesiredSize));
            //Update the Graph
            visual.UpdateLayout();
            // The empty call at ContextIdle priority returns only after queued work of higher
            // priority, such as bindings and layout, has run. This lets the graph draw its data
            // before it is captured.
            DispatcherHelper.UIDispatcher.Invoke(() => { },
                System.Windows.Threading.DispatcherPriority.ContextIdle);
            // Render the visual to a Bitmapsource
            var targetBitmap = new RenderTargetBitmap((int)visual.DesiredSize.Width, (int)visual.DesiredSize.Height, 96d, 96d, PixelFormats.Default);
            // The bitmap is created at 96 dpi, so one pixel equals one device-independent unit.
            // Its size is truncated by the int cast, so a desired width of 300.7 gives 300 pixels.
            targetBitmap.Render(visual);
            var img = BitmapFrame.Create(targetBitmap);
            // Freezing makes the frame read-only and usable from threads other than the one that
            // created it. That is what allows Dispatcher.Invoke to hand it back for encoding
            // outside the UI call.
            img.Freeze();
            return img;
        }

        /// <summary>
        /// Encodes one frame as PNG and returns a data URI string that can go straight into an img
        /// src attribute.
        /// </summary>
        private string FrameToBase64(BitmapFrame frame) {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(frame);

            using (var stream = new MemoryStream()) {
                encoder.Save(stream);
                return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Produces the same data URI form as FrameToBase64, but for an IImage that saves itself as
        /// PNG. Only the overlay images use it.
        /// </summary>
        private string ImageToBase64(IImage image) {
            using (var stream = new MemoryStream()) {
                image.Save(stream, ImageFormat.PNG);
                return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Turns a fraction given as invariant-culture text into a percentage string. '0.5' gives
        /// 50.0 and '0.1234' gives 12.3. Above 0.99 a second decimal is allowed, so '0.99567' gives
        /// 99.57 and '1' gives 100.0. Empty input returns empty output, which is how a missing
        /// attribute becomes a blank cell. Any other non-numeric text makes double.Parse throw. The
        /// output uses the current culture's decimal separator.
        /// </summary>
        private string ToPercent(string str) {
            if (str == "") {
                return "";
            }
            var val = double.Parse(str, CultureInfo.InvariantCulture);
            return val > 0.99 ? (100.0 * val).ToString("0.0#") : (100.0 * val).ToString("0.0");
        }

        /// <summary>
        /// Lays out a logo resource at its natural size so that ActualWidth and ActualHeight are
        /// set before the logo builders read them for the aspect ratio. Measuring against infinite
        /// space keeps the Viewbox from being squeezed.
        /// </summary>
        private void SizeViewboxToContent(Viewbox logo)
        {
            logo.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            logo.Arrange(new Rect(0, 0, logo.DesiredSize.Width, logo.DesiredSize.Height));
            logo.UpdateLayout();
        }
        
        /// <summary>
        /// Writes one div of class stats whose content depends on the database kind. An
        /// IRedDatabase gets two graphs, an actual-versus-predicted count table and a help section.
        /// An IBlueDatabase gets a features table and, if present, a models table. An
        /// IGreenDatabase gets a tag table, a confusion-matrix image and a help section. A
        /// processing-time line follows when both timing nodes exist, then an hr. All data is read
        /// by XPath from database.Summary(""), and any other database kind gets only the timing
        /// line.
        /// </summary>
        void AppendStatistics(HtmlTextWriter w, IToolDatabase database) {
            XmlDocument summary = database.Summary("");
            w.AddAttribute(HtmlTextWriterAttribute.Class, "stats");
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            if (database is IRedDatabase) {
              
                // This node holds the view counts, and the table below reads its negatives and
                // positives children. Each attribute read there must exist, because .Value is
                // taken directly from the node that SelectSingleNode returns.
                var stats = summary.SelectSingleNode("database_summary/all/views");

                //Red Score and Roc images need to be created on the GUI thread
                //that's why this happens in a separate block first.

                Application.Current.Dispatcher.Invoke((Action) (() => {

                    // Inline-block spans let the two graphs sit side by side. The writer is used
                    // inside the Invoke, which blocks until the lambda finishes, so these tags
                    // appear in the output before the table written after it.
                    w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                    w.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                    w.RenderBeginTag(HtmlTextWriterTag.H3);
                    w.WriteLine(ResourcesReportCreator.Distribution);
                    w.RenderEndTag();

                    // The view model gets the whole summary document, because stats.OwnerDocument
                    // is summary itself. Update fills the model, and both graphs then share it as
                    // their DataContext.
                    var red = new RedGraphViewModel { Summary = stats.OwnerDocument };
                    red.Update();
                    var graph = new RedScoreGraph { DataContext = red };
                    // Each graph is rendered at 300 by 300 and embedded as PNG. AddAttribute has
                    // to come before RenderBeginTag, because the writer attaches pending
                    // attributes to the next tag it opens.
                    w.AddAttribute(HtmlTextWriterAttribute.Src, FrameToBase64(VisualToFrame(graph, new Size(300, 300))));
                    w.RenderBeginTag(HtmlTextWriterTag.Img);
                    w.RenderEndTag();
                    w.RenderEndTag();

                    w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                    w.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                    w.RenderBeginTag(HtmlTextWriterTag.H3);
                    w.WriteLine("ROC");
                    w.RenderEndTag();
                    var roc = new RocGraph { DataContext = red };
                    w.AddAttribute(HtmlTextWriterAttribute.Src, FrameToBase64(VisualToFrame(roc, new Size(300, 300))));
                    w.RenderBeginTag(HtmlTextWriterTag.Img);
                    w.RenderEndTag();
                    w.RenderEndTag();
                }));

                // Builds a small grid of actual versus predicted classes. The first two rows are
                // headers with an empty two-column corner. The Actual cell spans both data rows,
                // and each data row lists the counts predicted good, intermediate and bad, plus
                // the row total.
                w.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
                w.RenderBeginTag(HtmlTextWriterTag.Table);
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
                w.RenderBeginTag(HtmlTextWriterTag.Td);

                w.RenderEndTag();
                w.AddAttribute(HtmlTextWriterAttribute.Colspan, "3");
                w.AddStyleAttribute("border-bottom", "1px solid gray");
                w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Predicted);
                w.RenderEndTag();
                w.RenderEndTag();

                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
                w.RenderBeginTag(HtmlTextWriterTag.Td);

                w.RenderEndTag();
                // The column colours follow the class: green for good, orange for intermediate and
                // red for bad.
                w.AddStyleAttribute(HtmlTextWriterStyle.Color, "Green");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Good);
                w.RenderEndTag();
                w.AddStyleAttribute(HtmlTextWriterStyle.Color, "Orange");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Inter);
                w.RenderEndTag();
                w.AddStyleAttribute(HtmlTextWriterStyle.Color, "Red");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Bad);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Total);
                w.RenderEndTag();
                w.RenderEndTag();

                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.AddAttribute(HtmlTextWriterAttribute.Rowspan, "2");
                w.AddStyleAttribute("border-right", "1px solid gray");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Actual);
                w.RenderEndTag();
                // The actual-good row is read from the negatives node, and the actual-bad row
                // below from positives. Each cell writes the raw attribute text unchanged.
                w.AddStyleAttribute(HtmlTextWriterStyle.Color, "Green");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Good);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("negatives/@pred_good").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("negatives/@pred_inter").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("negatives/@pred_bad").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("negatives/@count").Value);
                w.RenderEndTag();
                w.RenderEndTag();

                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.AddStyleAttribute(HtmlTextWriterStyle.Color, "Red");
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ResourcesReportCreator.Bad);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("positives/@pred_good").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("positives/@pred_inter").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("positives/@pred_bad").Value);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(stats.SelectSingleNode("positives/@count").Value);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderEndTag();

                // Adds a collapsible help section. The p of class link calls toggle_div, which
                // flips the element with id div_howto between inline and none; the CSS starts it
                // hidden. getElementById returns the first match, so one such div per page is the
                // one that toggles.
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                w.AddAttribute(HtmlTextWriterAttribute.Class, "link");
                w.AddAttribute(HtmlTextWriterAttribute.Onclick, "toggle_div(this);");
                w.RenderBeginTag(HtmlTextWriterTag.P);
                w.WriteLine(ResourcesReportCreator.HowToReadTheGraphs);
                w.RenderEndTag();
                w.AddAttribute("id", "div_howto");
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.RenderBeginTag(HtmlTextWriterTag.H4);
                w.Write(ResourcesReportCreator.Distribution);
                w.RenderEndTag();
                w.WriteLine(ResourcesReportCreator.ShowsTheNormalizedDistributionOfTheDeviationForBad);
                w.WriteLine(ResourcesReportCreator.TheGreenLineRepresentsTheThresholdBelowWhichAPiece);
                w.WriteLine(ResourcesReportCreator.InBetweenThoseLinesIsAGreyZoneInWhichThePieces);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.RenderBeginTag(HtmlTextWriterTag.H4);
                w.Write(ResourcesReportCreator.ROCReceiverOperatingCharacteristic);
                w.RenderEndTag();
                w.WriteLine(ResourcesReportCreator.ShowsTheSeparationOfTheClassesForAllPossible);
                w.WriteLine(ResourcesReportCreator.The);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.WriteLine(ResourcesReportCreator.AUC);
                w.RenderEndTag();
                w.WriteLine(ResourcesReportCreator.AreaUnderCurveValueSummariesThisCurveWhereasThe);
                w.RenderEndTag();
                w.RenderEndTag();

                w.RenderEndTag();
            }
            else if (database is IBlueDatabase) {
                // The features table header reuses the database overview tooltips as titles. Each
                // feature_metrics/feature element becomes one row of name, found count,
                // trained/labeled, recall and precision.
                w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                w.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.RenderBeginTag(HtmlTextWriterTag.H3);
                w.WriteLine(ResourcesReportCreator.Features);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Table);
                w.RenderBeginTag(HtmlTextWriterTag.Thead);
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Feature);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_BlueFoundTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Found);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_BlueTrainTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Train);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_BlueRecallTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Recall);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_BluePrecisionTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Prec);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Tbody);
                // The // in the XPath matches these elements anywhere in the document. Names are
                // HTML-encoded because they come from data, while numeric attributes are written
                // as they stand.
                foreach (XmlElement e in summary.SelectNodes("//feature_metrics/feature").Cast<XmlElement>()) {
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.WriteEncodedText(e.GetAttribute("name"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(e.GetAttribute("found"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    // The Train column shows trained over labeled, so trained 12 and labeled 15
                    // give '12/15'. GetAttribute returns an empty string for a missing attribute,
                    // so a missing labeled value gives '12/'.
                    w.Write(e.GetAttribute("trained") + "/" + e.GetAttribute("labeled"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(e.GetAttribute("recall")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(e.GetAttribute("precision")));
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
                w.RenderEndTag();
                // Footer rows are written only for nodes that exist. The total row repeats the row
                // layout with an empty name cell, while the avg row fills only recall and
                // precision.
                w.RenderBeginTag(HtmlTextWriterTag.Tfoot);
                XmlElement total = summary.SelectSingleNode("//feature_metrics/total") as XmlElement;
                if (total != null) {
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(total.GetAttribute("found"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(total.GetAttribute("trained") + "/" + total.GetAttribute("labeled"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("recall")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("precision")));
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
                XmlElement avg = summary.SelectSingleNode("//feature_metrics/avg") as XmlElement;
                if (avg != null) {
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(avg == null ? "" : ToPercent(avg.GetAttribute("recall")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(avg == null ? "" : ToPercent(avg.GetAttribute("precision")));
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderEndTag();

                // The Models table is added only when the summary has a match_metrics node. It has
                // one row per match element, in the same column layout as the features table.
                if (summary.SelectSingleNode("//match_metrics") != null) {
                    w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                    w.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                    w.RenderBeginTag(HtmlTextWriterTag.H3);
                    w.WriteLine(ResourcesReportCreator.Models);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Table);
                    w.RenderBeginTag(HtmlTextWriterTag.Thead);
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.AddAttribute("title", ResourcesReportCreator.NameOfTheModel);
                    w.RenderBeginTag(HtmlTextWriterTag.Th);
                    w.Write(ResourcesReportCreator.Model);
                    w.RenderEndTag();
                    w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_ModelFoundTooltip);
                    w.RenderBeginTag(HtmlTextWriterTag.Th);
                    w.Write(ResourcesReportCreator.Found);
                    w.RenderEndTag();
                    w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_ModelTrainTooltip);
                    w.RenderBeginTag(HtmlTextWriterTag.Th);
                    w.Write(ResourcesReportCreator.Train);
                    w.RenderEndTag();
                    w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_ModelRecallTooltip);
                    w.RenderBeginTag(HtmlTextWriterTag.Th);
                    w.Write(ResourcesReportCreator.Recall);
                    w.RenderEndTag();
                    w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_ModelPrecisionTooltip);
                    w.RenderBeginTag(HtmlTextWriterTag.Th);
                    w.Write(ResourcesReportCreator.Prec);
                    w.RenderEndTag();
                    w.RenderEndTag();
                    w.RenderEndTag();
                    foreach (XmlElement e in summary.SelectNodes("//match_metrics/match").Cast<XmlElement>()) {
                        w.RenderBeginTag(HtmlTextWriterTag.Tr);
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.WriteEncodedText(e.GetAttribute("name"));
                        w.RenderEndTag();
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.Write(e.GetAttribute("found"));
                        w.RenderEndTag();
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.Write(e.GetAttribute("trained") + "/" + e.GetAttribute("labeled"));
                        w.RenderEndTag();
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.Write(ToPercent(e.GetAttribute("recall")));
                        w.RenderEndTag();
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.Write(ToPercent(e.GetAttribute("precision")));
                        w.RenderEndTag();
                        w.RenderEndTag();
                    }
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
            }
            else if (database is IGreenDatabase) {
                // The tag table adds an n/c column and an F-score column, and passes every rate
                // column through ToPercent.
                w.RenderBeginTag(HtmlTextWriterTag.Table);
                w.RenderBeginTag(HtmlTextWriterTag.Thead);
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.AddAttribute("title", ResourcesReportCreator.TagOfTheClass);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Tag);
                w.RenderEndTag();
                w.AddAttribute("title", ResourcesReportCreator.TotalNumberOfImagesCalssifiedWithThisTag);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Found);
                w.RenderEndTag();
                w.AddAttribute("title", ResourcesReportCreator.NumberOfImagesTrainedTotalNumberOfImagesHaving);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Train);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_GreenNcTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write("n/c");
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_GreenRecallTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Recall);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_GreenPrecisionTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.Prec);
                w.RenderEndTag();
                w.AddAttribute("title", BeldeVia.UI.Properties.Resources.DBOverview_GreenFScoreTooltip);
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                w.Write(ResourcesReportCreator.FScore);
                w.RenderEndTag();

                w.RenderEndTag();
                w.RenderEndTag();
                // The tag count is read once. It fills the class-count footer cell and feeds the
                // size of the confusion matrix image.
                int countTags = summary.SelectNodes("//tags/tag").Count;
                w.RenderBeginTag(HtmlTextWriterTag.Tbody);
                foreach (XmlElement e in summary.SelectNodes("//tags/tag").Cast<XmlElement>()) {
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.WriteEncodedText(e.GetAttribute("name"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(e.GetAttribute("found"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(e.GetAttribute("trained") + "/" + e.GetAttribute("labeled"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    // not_classified is shown as a percentage like the other rates, so 0.05
                    // appears as 5.0.
                    w.Write(ToPercent(e.GetAttribute("not_classified")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(e.GetAttribute("recall")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(e.GetAttribute("precision")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(e.GetAttribute("f-score")));
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Tfoot);
                // Unlike the total row, the avg row below is always written. It starts with the
                // class count, for example countTags 7 formatted through _0Classes. If the avg
                // node is missing, ToPercent('') leaves its rate cells empty.
                XmlElement total = summary.SelectSingleNode("//tags/total") as XmlElement;
                if (total != null) {
                
                    w.RenderBeginTag(HtmlTextWriterTag.Tr);
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(total.GetAttribute("found"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(total.GetAttribute("trained") + "/" + total.GetAttribute("labeled"));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("not_classified")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("recall")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("precision")));
                    w.RenderEndTag();
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    w.Write(ToPercent(total.GetAttribute("f-score")));
                    w.RenderEndTag();
                    w.RenderEndTag();
                
                }
                XmlElement avg = summary.SelectSingleNode("//tags/avg") as XmlElement;
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(string.Format(ResourcesReportCreator._0Classes, countTags));
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ToPercent(avg == null ? "" : avg.GetAttribute("not_classified")));
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ToPercent(avg == null ? "" : avg.GetAttribute("recall")));
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ToPercent(avg == null ? "" : avg.GetAttribute("precision")));
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.Write(ToPercent(avg == null ? "" : avg.GetAttribute("f-score")));
                w.RenderEndTag();
                w.RenderEndTag();

                w.RenderEndTag();
                w.RenderEndTag();

                // The confusion matrix control is built on the UI thread and loads its data from
                // the summary. It is then wrapped in a Viewbox of the computed width and rendered
                // through VisualToFrame.
                var confusionFrame = Application.Current.Dispatcher.Invoke(() => {
                    double size = Math.Max(Math.Min(300, Math.Sqrt(countTags) * 70), 400);
                    var conf = new ConfusionMatrix {DataContext = summary};
                    conf.LoadConfusionMatrixData();
                    var visualForImage = new Viewbox {
                        Child = conf,
                        Width = size,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    // If the control is not Visible after loading, the lambda returns null and no
                    // image is written.
                    return conf.Visibility != Visibility.Visible ? null : VisualToFrame(visualForImage, new Size(size, size));
                });
                if (confusionFrame != null) {
                    w.AddAttribute(HtmlTextWriterAttribute.Src, FrameToBase64(confusionFrame));
                    w.RenderBeginTag(HtmlTextWriterTag.Img);
                    w.RenderEndTag();
                }

                // Help section for the tag statistics, using the same toggle as the red branch.
                // Each metric gets its own list with a bold name followed by its explanation,
                // reusing the tooltip texts from the table header.
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                w.AddAttribute(HtmlTextWriterAttribute.Class, "link");
                w.AddAttribute(HtmlTextWriterAttribute.Onclick, "toggle_div(this);");
                w.RenderBeginTag(HtmlTextWriterTag.P);
                w.WriteLine(ResourcesReportCreator.HowToReadTheStatistics);
                w.RenderEndTag();
                w.AddAttribute("id", "div_howto");
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                w.RenderBeginTag(HtmlTextWriterTag.Span);
                w.WriteLine(ResourcesReportCreator.TheTableShowsTheClassificationMetricsOverThe);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.WriteLine(ResourcesReportCreator.Untrained);
                w.RenderEndTag();
                w.WriteLine(ResourcesReportCreator.Views);
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write(ResourcesReportCreator.Found__2);
                w.RenderEndTag();
                w.Write(ResourcesReportCreator.TotalNumberOfViewsClassifiedAsTheCorrespondingTag);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write(ResourcesReportCreator.Train__2);
                w.RenderEndTag();
                w.Write(ResourcesReportCreator.NumberOfViewsTrainedTotalNumberOfViewsLabeled);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write("n/c ");
                w.RenderEndTag();
                w.Write(BeldeVia.UI.Properties.Resources.DBOverview_GreenNcTooltip);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write(ResourcesReportCreator.Recall__2);
                w.RenderEndTag();
                w.Write(BeldeVia.UI.Properties.Resources.DBOverview_GreenRecallTooltip);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write(ResourcesReportCreator.Precision);
                w.RenderEndTag();
                w.Write(BeldeVia.UI.Properties.Resources.DBOverview_GreenPrecisionTooltip);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Ul);
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.RenderBeginTag(HtmlTextWriterTag.B);
                w.Write(ResourcesReportCreator.FScore__2);
                w.RenderEndTag();
                w.Write(BeldeVia.UI.Properties.Resources.DBOverview_GreenFScoreTooltip);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderBeginTag(HtmlTextWriterTag.Br);
                w.Write(ResourcesReportCreator.TheConfusionMatrixIllustratesTheSeparationBetween);
                w.Write(ResourcesReportCreator.TheRightmostColumnShowsifAnyTheNotClassified);
                w.RenderEndTag();
                w.RenderEndTag();
                w.RenderEndTag();
            }

            // Processing time is written only when both timing nodes exist. Their avg and std
            // values are parsed with the invariant culture, summed and multiplied by 1000 for the
            // format, so avg 0.012 and 0.003 give 15. Each node must carry both attributes, or
            // double.Parse throws on the empty string.
            XmlElement averageclassifyTime = summary.SelectSingleNode("//process_only_time") as XmlElement;
            XmlElement averageclassifyPostTime = summary.SelectSingleNode("//post_process_time") as XmlElement;
            if (averageclassifyTime != null && averageclassifyPostTime != null)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Style, "display:inline-block;");
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                var average = double.Parse(averageclassifyTime.GetAttribute("avg"), CultureInfo.InvariantCulture) +
                              double.Parse(averageclassifyPostTime.GetAttribute("avg"), CultureInfo.InvariantCulture);
                var std = double.Parse(averageclassifyTime.GetAttribute("std"), CultureInfo.InvariantCulture) +
                          double.Parse(averageclassifyPostTime.GetAttribute("std"), CultureInfo.InvariantCulture);
                // Write with a format and two arguments formats the way string.Format does, using
                // the current culture for the numbers.
                w.Write(ResourcesReportCreator.ProcessingTime0010Msec, 1000 * average, 1000 * std);
                w.RenderEndTag();
            }
            // Closes the stats div opened at the start of the method, whichever branch ran.
            w.RenderEndTag();
            w.RenderBeginTag(HtmlTextWriterTag.Hr); // linebreak is needed in print
            w.RenderEndTag();
        }

        /// <summary>
        /// Writes the complete report to FileName, replacing any existing file. A filter, when
        /// given, selects and orders the views through database.List. displayChannelFormat and
        /// ImageWidth decide how thumbnails are fetched. An optional progressControl gets a
        /// description, a target length and the running count of written groups. Cancellation is
        /// checked after each group.
        /// </summary>
        internal void CreateReport(string FileName, IToolDatabase database, Filter filter, string displayChannelFormat, CancellationToken token, IProgressControl progressControl = null) {
            //Create the TOOL-Raltefen logo .
            BitmapFrame toolLogoToFrame() {
                // The resource key is the tool type name plus Logo, with the first letter lowered,
                // so type RedLegacy gives 'redLegacyLogo'. The width is fixed at 150 and the
                // height follows the logo's aspect ratio, so a 200 by 100 logo renders at 150 by
                // 75.
                var typeString = database.Tool.Type.ToString() + "Logo";
                var logo = FindResource(typeString.Substring(0, 1).ToLower() + typeString.Substring(1)) as Viewbox;
                SizeViewboxToContent(logo);
                return VisualToFrame(logo, new Size(150, 150 * logo.ActualHeight / logo.ActualWidth));
            }

            // The white logo is sized the same way at width 300, so a 400 by 100 logo renders at
            // 300 by 75.
            BitmapFrame raltefenLogoToFrame() {
                var logo = FindResource("raltefenLogoWhite") as Viewbox;
                SizeViewboxToContent(logo);
                return VisualToFrame(logo, new Size(300, 300 * logo.ActualHeight / logo.ActualWidth));
            }

            if (progressControl != null) {
                progressControl.Description = ResourcesReportCreator.CreatingReport;
            }
            // Counts the groups written so far. The loop increments it and uses it as the progress
            // position.
            int counter = 0;

            try {
                // StreamWriter writes UTF-8 by default, which matches the charset declared in the
                // meta tag below.
                using (var s = new StreamWriter(FileName)) {
                    using (var w = new HtmlTextWriter(s)) {
                        //Load the summary from the database.
                        XmlDocument summary = database.Summary("");

                        //### Begin of Report
                        w.RenderBeginTag(HtmlTextWriterTag.Html);
                        w.RenderBeginTag(HtmlTextWriterTag.Head);
                        // Written raw rather than through RenderBeginTag, so the meta tag appears
                        // exactly as given.
                        w.Write("<meta http-equiv='Content-Type' content='text/html; charset=utf-8'/>\n");
                        // The view rules make each view block a positioned container. The second
                        // img, which is the overlay, is placed absolutely over the first, which is
                        // the thumbnail, and the caption span is small and italic.
                        w.RenderBeginTag(HtmlTextWriterTag.Style);
                        w.WriteLine("* { font-family:sans-serif; }");
                        w.WriteLine("body { margin:0px; padding:0px; }");
                        w.WriteLine("#upper_div { margin:0px; padding:.5em; color:white; background-color:#222; border-bottom:1px solid gray; }");
                        w.WriteLine("#upper_div table { width:100%; color:white; }");
                        w.WriteLine(".tool_logo  { height:2em; }");
                        w.WriteLine(".raltefen_logo  { height:3em; }");
                        w.WriteLine("#lower_div { margin:0px; padding:.5em; }");
                        w.WriteLine("#lower_div table { border:1px solid gray; border-collapse:collapse; display:inline-block; vertical-align:top; margin-right:1em;}");
                        w.WriteLine("#lower_div thead, #lower_div tfoot { background-color:WhiteSmoke; }");
                        w.WriteLine("#lower_div table td, #lower_div table th { text-align:right; min-width:4em; padding: 0 3 0 3;}");
                        w.WriteLine("div.stats img { margin-right:1em; }");
                        w.WriteLine("div.view { position:relative; margin: 1px; display: inline-block; }");
                        w.WriteLine("div.view img:nth-of-type(2) { position:absolute; left: 0px; top: 0px; }");
                        w.WriteLine("div.view span { font-size: 0.8em; font-style: italic; word-wrap: break-word; }");
                        w.WriteLine("#filter_div { font-size: 0.8em; font-style: italic; word-wrap: break-word; }");
                        w.WriteLine("#div_howto {display:none;}");
                        w.WriteLine("p.link { font-size: 0.8em; font-style: italic; cursor: pointer;}");
                        w.RenderEndTag();

                        // toggle_show flips the second img inside a clicked view block between
                        // hidden and inline, which shows or hides the overlay. toggle_div drives
                        // the help sections written by AppendStatistics.
                        w.RenderBeginTag(HtmlTextWriterTag.Script);
                        w.WriteLine("function toggle_show(div)");
                        w.WriteLine("{");
                        w.WriteLine("   var img = div.getElementsByTagName('img')[1];");
                        w.WriteLine("   img.style.display = img.style.display != 'none' ? 'none' : 'inline';");
                        w.WriteLine("}");
                        w.WriteLine("function toggle_div(sender)");
                        w.WriteLine("{");
                        w.WriteLine("var div = document.getElementById('div_howto');");
                        w.WriteLine("div.style.display = div.style.display != 'inline' ? 'inline' : 'none';");
                        w.WriteLine("}");

                        w.RenderEndTag();
                        w.RenderEndTag(); // Head

                        w.RenderBeginTag(HtmlTextWriterTag.Body);

                        //### upper div
                        w.AddAttribute(HtmlTextWriterAttribute.Id, "upper_div");
                        // Header band. The first row holds the workspace name, the tool name with
                        // its logo, the optional architecture cells and the second logo. The
                        // second row holds the sample counts, the optional filter note and the
                        // date.
                        w.RenderBeginTag(HtmlTextWriterTag.Div);
                        w.RenderBeginTag(HtmlTextWriterTag.Table);

                        w.RenderBeginTag(HtmlTextWriterTag.Tr);

                        w.RenderBeginTag(HtmlTextWriterTag.Th);
                        // HTML-encoded because workspace and tool names come from user data.
                        w.WriteEncodedText(database.Stream.Workspace.DisplayName);
                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Th);
                        w.Write(ResourcesReportCreator.Tool);
                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.WriteEncodedText(database.Tool.Name + " ");
                        w.AddAttribute("class", "tool_logo");
                        // The logo is built and rendered on the UI thread. The frozen frame comes
                        // back through Invoke and is encoded to PNG here.
                        w.AddAttribute(HtmlTextWriterAttribute.Src, FrameToBase64(Application.Current.Dispatcher.Invoke(toolLogoToFrame)));
                        w.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");

                        w.RenderBeginTag(HtmlTextWriterTag.Img);
                        w.RenderEndTag();
                                         // Architecture cells are written only for tool types that
                                         // ConvertToolTypeToString maps to non-empty text.
                                         string actType = ConvertToolTypeToString(database.Tool.Type);
                        if (!(string.IsNullOrEmpty(actType))) {
                                             w.RenderBeginTag(HtmlTextWriterTag.Th);
                                             w.Write(ResourcesReportCreator.TableHeader_Architecture);
                                             w.RenderEndTag();
                                             w.RenderBeginTag(HtmlTextWriterTag.Td);
                                             w.Write(actType + " ");
                                             w.RenderEndTag();
                                         }
                        
                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Th);
                        w.AddAttribute(HtmlTextWriterAttribute.Rowspan, "2");
                        w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "right");

                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        w.AddAttribute("class", "raltefen_logo");
                        // Same pattern as the tool logo: render on the UI thread, then embed the
                        // result as a PNG data URI.
                        w.AddAttribute(HtmlTextWriterAttribute.Src, FrameToBase64(Application.Current.Dispatcher.Invoke(raltefenLogoToFrame)));
                        w.RenderBeginTag(HtmlTextWriterTag.Img);
                        w.RenderEndTag();
                        w.RenderEndTag();

                        w.RenderEndTag();
                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Tr);

                        w.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        // The counts come from the views and trained attributes of the counts
                        // node. Both attributes must exist, because .Value is read directly.
                        w.Write(ResourcesReportCreator._0Samples1Trained, summary.SelectSingleNode("//counts/@views").Value, summary.SelectSingleNode("//counts/@trained").Value);

                        // Without a filter, every view is listed, with empty filter and sort
                        // strings in ascending order.
                        var list = filter == null ? database.List("", "", true) : database.List(filter.Value, filter.SortCriteria, filter.Ascending);
                        // The progress target is the number of listed keys, with views as the
                        // unit.
                        if (progressControl != null) {
                            progressControl.TargetLength = list.Count();
                            progressControl.ScalingFactor = 1;
                            progressControl.Unit = "views";
                        }
                        // The filter note appears only for a non-empty filter text. The text is
                        // HTML-encoded here because Write passes strings through unchanged.
                        if (filter != null && filter.Value != "") {
                            w.WriteBreak();
                            w.AddAttribute(HtmlTextWriterAttribute.Id, "filter_div");
                            w.RenderBeginTag("span");
                            w.Write(string.Format(ResourcesReportCreator.Showing0ViewsAccordingToFilter1, list.Count, System.Net.WebUtility.HtmlEncode(filter.Value)));
                            w.RenderEndTag();
                        }

                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Th);
                        w.Write(ResourcesReportCreator.Date);
                        w.RenderEndTag();

                        w.RenderBeginTag(HtmlTextWriterTag.Td);
                        // The local date at report time, in the current culture's short format.
                        w.Write(DateTime.Now.ToShortDateString());
                        w.RenderEndTag();

                        w.RenderEndTag();

                        w.RenderEndTag(); // table
                        w.RenderEndTag(); // div
                        //^^^ upper_div

                        //### lower div
                        w.AddAttribute(HtmlTextWriterAttribute.Id, "lower_div");
                        // The lower part holds the optional statistics, a usage hint and then all
                        // view blocks.
                        w.RenderBeginTag(HtmlTextWriterTag.Div);

                        if (ShowStatistics) {
                            AppendStatistics(w, database);
                        }
                        w.AddAttribute(HtmlTextWriterAttribute.Style, "color:gray; font-size:0.8em; margin-bottom:0.5em; text-align:right");
                        w.RenderBeginTag(HtmlTextWriterTag.Div);
                        w.Write(ResourcesReportCreator.moveTheMouseOverTheMarkingToGetDetailedInfoClick);
                        w.RenderEndTag();

                        //drawing context
                        var drawingContext = new DrawingContext { ShowLabels = ShowLabels, AsyncLoading = false };

                        // Writes one view block per group. Each block gets a JPEG thumbnail; if
                        // the first key has an index of zero or more, it also gets an overlay PNG
                        // with an image map of hover titles. An optional caption follows. The
                        // writer, the drawing context with the label setting and async loading
                        // off, and the counter are shared across calls, so the two calls in
                        // focused mode continue one progress count.
                        Action<IEnumerable<IGrouping<string, ViewKey>>> loop = (IEnumerable<IGrouping<string, ViewKey>> groups) => {
                            foreach (var group in groups) {

                                // Clicking anywhere in the block calls toggle_show, which shows or
                                // hides the overlay laid over the thumbnail.
                                w.AddAttribute(HtmlTextWriterAttribute.Class, "view");
                                w.AddAttribute(HtmlTextWriterAttribute.Onclick, "toggle_show(this);");
                                if (!ShowFileNames) {
                                    w.AddAttribute(HtmlTextWriterAttribute.Title, group.Key);
                                }

                                w.RenderBeginTag(HtmlTextWriterTag.Div);
                                {
                                    // Encode thumbnail
                                    var encoder = new JpegBitmapEncoder { QualityLevel = 70 };
                                    // In focused mode the thumbnail is the view of the first key.
                                    // Otherwise a copy of that key with index -1 is passed. The
                                    // using statement disposes the image once its BitmapSource has
                                    // been added to the encoder.
                                    using (var image = database.GetViewImage(Focused ? group.First() : new ViewKey(group.First(), -1), displayChannelFormat, ImageWidth)) {
                                        encoder.Frames.Add(BitmapFrame.Create(image.BitmapSource()));
                                    }

                                    // Save base64 encoded image to html
                                    using (var stream = new MemoryStream()) {
                                        // The JPEG at quality 70 is embedded as a data URI. A
                                        // width attribute is added only for a non-zero ImageWidth,
                                        // and pixelated rendering keeps pixels sharp when the
                                        // browser scales the image.
                                        encoder.Save(stream);
                                        w.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/jpeg;base64," + Convert.ToBase64String(stream.ToArray()));

                                        if (ImageWidth > 0)
                                            w.AddAttribute(HtmlTextWriterAttribute.Width, ImageWidth.ToString());
                                        w.AddAttribute(HtmlTextWriterAttribute.Style, "image-rendering:pixelated;");
                                        w.RenderBeginTag(HtmlTextWriterTag.Img);
                                        w.RenderEndTag();
                                    }
                                }

                                // Only the first key of each group supplies the marking, the view
                                // index and the thumbnail.
                                var marking = database.GetMarking(group.First());

                                IView view = null;
                                double scale = 1;
                                Size size;
                                // A negative index means there is no view to outline. In that case
                                // no overlay or map is written and view stays null, which also
                                // suppresses the trained marker in the caption.
                                if (group.First().Index >= 0) {
                                    view = marking.Views[group.First().Index];

                                    // The overlay size is the view's own size in focused mode, or
                                    // the whole image size otherwise.
                                    size = Focused ? view.Size.wpf() : new Size(marking.ImageInfo.Width, marking.ImageInfo.Height);
                                    // Overlay drawing runs on the UI thread. scale maps overlay
                                    // coordinates onto the thumbnail width, so ImageWidth 320 over
                                    // a 640-wide view gives 0.5, while ImageWidth 0 leaves it at
                                    // 1. The lambda assigns the captured scale and Invoke blocks,
                                    // so the map areas below see the updated value.
                                    IImage image = Application.Current.Dispatcher.Invoke(() => {
                                        if (ImageWidth > 0)
                                            scale = ImageWidth / size.Width;

                                        IImage img;
                                        if (!Focused) {
                                            // In whole-image mode, only the views whose index
                                            // appears among this group's keys are drawn.
                                            img = marking.OverlayImage(drawingContext,
                                                (v, index) => group.Any(k => k.Index == index), ImageFormat.TIFF, scale, true);
                                        } else {
                                            img = view.OverlayImage(drawingContext, ImageFormat.TIFF, scale, true);
                                        }

                                        return img;

                                    });

                                    // The overlay is the second img in the block, which the CSS
                                    // positions over the thumbnail.
                                    w.AddAttribute(HtmlTextWriterAttribute.Src, ImageToBase64(image));

                                    // usemap ties the overlay to the map named by the group key,
                                    // so hovering over an area shows its title.
                                    w.AddAttribute(HtmlTextWriterAttribute.Usemap, "#" + group.Key);
                                    w.RenderBeginTag(HtmlTextWriterTag.Img);
                                    w.AddAttribute(HtmlTextWriterAttribute.Name, group.Key);
                                    w.RenderBeginTag(HtmlTextWriterTag.Map);

                                    // Adds area elements for one view: a polygon for each red
                                    // region outline, and for blue views a circle per feature and
                                    // a polygon per match through its features. A view of neither
                                    // kind adds nothing.
                                    Action<IView> getViews = v => {
                                        // ### prepare scaled Pose matrix
                                        var pose = Focused ? Matrix.Identity : v.Pose;
                                        // Matrix is a value type, so Scale changes only this copy,
                                        // not v.Pose. The scaling is appended after the pose, so a
                                        // point (100, 50) with the identity pose and scale 0.5
                                        // ends at (50, 25).
                                        pose.Scale(scale, scale);

                                        if (v is IRedView) {
                                            var rv = v as IRedView;

                                            foreach (var region in rv.Regions) {
                                                var coords = new StringBuilder();
                                                foreach (var point in region.Outer) {
                                                    // Each outer point is rounded to whole pixels and
                                                    // followed by a comma. For example, (50.4, 25.6)
                                                    // gives '50,26,' in a culture that uses a point as
                                                    // its decimal separator.
                                                    coords.AppendFormat(CultureInfo.InstalledUICulture, "{0:0},", pose.Transform(point));
                                                }

                                                w.AddAttribute(HtmlTextWriterAttribute.Shape, "poly");
                                                w.AddAttribute(HtmlTextWriterAttribute.Coords, coords.ToString());
                                                // The hover title lists the region's name, score,
                                                // area and center.
                                                w.AddAttribute(HtmlTextWriterAttribute.Title, string.Format(ResourcesReportCreator.Region0Score10Area20Center, region.Name,
                                                                region.Score, region.Area, region.Center));
                                                w.RenderBeginTag(HtmlTextWriterTag.Area);
                                                w.RenderEndTag();
                                            }
                                        }
                                        else {

                                            if (v is IBlueView) {
                                                var bv = v as IBlueView;

                                                foreach (var feature in bv.Features) {
                                                    w.AddAttribute(HtmlTextWriterAttribute.Shape, "circle");
                                                    // The circle coords are the transformed center and a
                                                    // radius of half the feature width times scale, so
                                                    // width 40 at scale 0.5 gives radius 10.
                                                    w.AddAttribute(HtmlTextWriterAttribute.Coords, string.Format("{0:0},{1:0}", pose.Transform(feature.Position),
                                                                    scale * feature.Size.Width / 2));
                                                    // The score is shown multiplied by 100, and the
                                                    // angle is converted from radians to degrees, so
                                                    // 1.5708 shows as about 90.
                                                    w.AddAttribute(HtmlTextWriterAttribute.Title, string.Format(ResourcesReportCreator.Feature0Score10Position20Angle, feature.Name, feature.Score * 100,
                                                                    feature.Position, feature.Angle * 180 / Math.PI,
                                                                    feature.Size.Width, feature.Size.Height));
                                                    w.RenderBeginTag(HtmlTextWriterTag.Area);
                                                    w.RenderEndTag();
                                                }

                                                // Each match becomes a polygon through the
                                                // transformed positions of its features. It uses the
                                                // same point format as regions, but without an
                                                // explicit culture.
                                                foreach (var match in bv.Matches) {
                                                    w.AddAttribute(HtmlTextWriterAttribute.Shape, "poly");
                                                    StringBuilder sb = new StringBuilder();
                                                    foreach (var feature in match.Features) {
                                                        sb.AppendFormat("{0:0},", pose.Transform(feature.Position));
                                                    }
                                                    w.AddAttribute(HtmlTextWriterAttribute.Coords, sb.ToString());

                                                    // Only node matches carry a real orientation, scale,
                                                    // position, aspect ratio and shear. Read matches use
                                                    // their own position with neutral values
                                                    // (orientation 0, scale 1, aspect 1, shear 0), and
                                                    // any other match also uses the origin, so one
                                                    // format string serves all three.
                                                    if (match is INodeModelMatch) {
                                                        w.AddAttribute(HtmlTextWriterAttribute.Title, string.Format(ResourcesReportCreator.Match0Score10Orientation, match.ModelName,
                                                            match.Score * 100, (match as INodeModelMatch).Orientation * 180 / Math.PI,
                                                            (match as INodeModelMatch).Scale, (match as INodeModelMatch).Position,
                                                            (match as INodeModelMatch).AspectRatio, (match as INodeModelMatch).Shear));
                                                    }
                                                    else {
                                                        if (match is IReadModelMatch) {
                                                            w.AddAttribute(HtmlTextWriterAttribute.Title, string.Format(ResourcesReportCreator.Match0Score10Orientation, match.ModelName,
                                                                match.Score * 100, 0d, 1d, (match as IReadModelMatch).Position, 1d, 0d));
                                                        }
                                                        else {
                                                            w.AddAttribute(HtmlTextWriterAttribute.Title, string.Format(ResourcesReportCreator.Match0Score10Orientation, match.ModelName,
                                                                match.Score * 100, 0d, 1d, new Point(0, 0), 1d, 0d));
                                                        }
                                                    }
                                                    w.RenderBeginTag(HtmlTextWriterTag.Area);
                                                    w.RenderEndTag();
                                                }
                                            }
                                        }
                                    };

                                    //Render the outlines of every View, if focused equals false
                                    if (Focused)
                                        getViews(view);
                                    else foreach (var v in marking.Views)
                                            getViews(v);

                                    // Closes the map and then the img that was opened for the
                                    // overlay.
                                    w.RenderEndTag();
                                    w.RenderEndTag();
                                }

                                // Caption with the HTML-encoded key, followed by the trained
                                // marker when the outlined view is a labeled view set for
                                // training.
                                if (ShowFileNames) {
                                    w.WriteBreak();
                                    w.RenderBeginTag(HtmlTextWriterTag.Span);
                                    w.WriteEncodedText(group.Key);
                                    if (view != null && view is ILabeledView && (view as ILabeledView).Train)
                                        w.Write(ResourcesReportCreator.Trained);

                                    w.RenderEndTag();
                                }

                                w.RenderEndTag();
                                // Progress and cancellation are handled once per group, so a
                                // cancel takes effect only after the current block is complete.
                                if (progressControl != null)
                                    progressControl.Position = ++counter;
                                token.ThrowIfCancellationRequested();
                            }
                        };

                        // Focused mode drops keys with a negative index and splits the rest by the
                        // Train flag of their labeled view. The two sets are written under their
                        // own H2 headings with their counts. Each key costs one GetMarking call
                        // here and another in the loop.
                        if (Focused) {
                            var untrainedViews = new List<ViewKey>();
                            var trainedViews = new List<ViewKey>();
                            foreach (var viewKey in list.Where((SortedViewKey k) => k.Index >= 0)) {
                                var view = database.GetMarking(viewKey).Views[viewKey.Index];
                                if (view != null && view is ILabeledView && (view as ILabeledView).Train) {
                                    trainedViews.Add(viewKey);
                                }
                                else {
                                    untrainedViews.Add(viewKey);
                                }
                            }

                            w.RenderBeginTag("H2");
                            w.Write(ResourcesReportCreator.TrainingSet0Views, trainedViews.Count());
                            w.RenderEndTag();
                            // Grouping by the key's text makes each group a single view, unless
                            // two keys print the same text.
                            var trainedGroups = trainedViews.GroupBy((ViewKey k) => k.ToString());
                            loop(trainedGroups);
                                
                            w.RenderBeginTag("H2");
                            w.Write(ResourcesReportCreator.TestSet0Views, untrainedViews.Count());
                            w.RenderEndTag();
                            var untrainedGroups = untrainedViews.GroupBy(k => k.ToString());
                            loop(untrainedGroups);
                        }
                        else {
                            // Sample mode groups all keys of one sample together, so each sample
                            // image appears once, with every listed view drawn on its overlay.
                            var groups = list.GroupBy(k => k.SampleName);
                            loop(groups);
                        }

                        w.RenderEndTag(); //lower_div

                        // ### Report End
                        w.RenderEndTag();
                        w.RenderEndTag();
                    }
                }
            }
            catch (OperationCanceledException) {
                // The using blocks have already closed the file when this runs, so it can be
                // deleted. Only cancellation is caught here; any other exception reaches the
                // caller.
                File.Delete(FileName);
            }
        }



        /// <summary>
        /// Returns a short architecture label for the header: Focused for legacy tools, HDM for
        /// standard ones and Quick for high-detail quick ones. Any other type gives an empty
        /// string, and the header then omits the architecture cells.
        /// </summary>
        private string ConvertToolTypeToString(ToolType toolType) {
            string actType = string.Empty;

            switch (toolType) {
                case ToolType.GreenLegacy:
                case ToolType.RedLegacy:
                    actType = "Focused";
                    break;
                case ToolType.RedStandard:
                case ToolType.GreenStandard:
                    actType = "HDM";
                    break;
                case ToolType.GreenHighDetailQuick:
                case ToolType.RedHighDetailQuick:
                    actType = "Quick";
                    break;
            }

            return actType;
        }
    }
}
