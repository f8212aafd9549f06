/*
 * Converts older label data into tools of a RalteFen stream. AddTool or CloneTool first makes a
 * numbered tool. GetROI is called for each image to grow one shared bounding box, and
 * SetImageInfoToRalteFen gives each view a group name built from its class and set.
 * SetRegionsToRalteFen draws masks and labels as white shapes on a black canvas, shifted by the
 * box origin, and stores the rendered PNG. SetClassInfoToRalteFen then turns the collected groups
 * into class tags and set membership, SetROI applies the box as a pixel ROI, and
 * SetModelParameterToRalteFen copies training settings by tool kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GalaSoft.MvvmLight.Threading;
using RalbeLor.Interface;
using BeldeVia;
using BeldeVia.Common;
using BeldeVia.Training;
using BeldeVia.UI;
using ITool = BeldeVia.Training.ITool;
using IStream = BeldeVia.Training.IStream;
using IRedTool = BeldeVia.Training.IRedTool;
using IImageInfo = RalbeLor.Interface.IImageInfo;
using IGreenTool = BeldeVia.Training.IGreenTool;
using Exception = System.Exception;
using IManualRegionOfInterest = BeldeVia.Training.IManualRegionOfInterest;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Rect = System.Windows.Rect;

namespace RalbeLor.Service
{
    /// <summary>
    /// Converts older label data, ROI bounds and training settings into tools of a RalteFen stream. One
    /// instance keeps state across calls: the tool name counter, the list of sample groups and the
    /// accumulated ROI bounds.
    /// </summary>
    public class RalteFenConvertService : IConvertService
    {
        IMigration _migration;
        /// <summary>
        /// Starts at 1 and is shared by AddTool and CloneTool. For example, AddTool("Seg") followed
        /// by CloneTool("Seg") gives "Seg1" and then "Seg2".
        /// </summary>
        private int _toolCnt = 1;
        /// <summary>
        /// Distinct group names collected by SetImageInfoToRalteFen and consumed by SetClassInfoToRalteFen;
        /// without them no class tags or set membership are applied.
        /// </summary>
        List<string> _groupDic = new List<string>();

        /// <summary>
        /// Bounding box of every ROI passed to GetROI. ConvertDrawDataFromTalmeVo shifts shapes by
        /// minX/minY, so GetROI must run for all images before any mask is drawn.
        /// </summary>
        double minX;
        double minY;
        /// <summary>
        /// maxX and maxY keep their default 0 until an ROI's far edge passes it. They need no
        /// first-value flag because they are only ever raised.
        /// </summary>
        double maxX;
        double maxY;
        /// <summary>
        /// False until the first ROI arrives. While it is false, GetROI copies that ROI's origin
        /// into minX/minY instead of comparing against the default 0. Otherwise the minimum would
        /// stay at 0 for ROIs at positive coordinates.
        /// </summary>
        bool _minSet;

        public RalteFenConvertService(IMigration migration)
        {
            _migration = migration;
        }

        public ITool AddTool(string toolName, SupportedMode mode, IStream stream)
        {
            try
            {
                // The counter advances on every call, including calls whose mode falls to default.
                toolName += _toolCnt++;

                switch (mode)
                {
                    case SupportedMode.Classification:
                        // The tool is added as the legacy type and then switched to the standard
                        // type. SetRegionsToRalteFen and SetModelParameterToRalteFen later branch
                        // on this Type.
                        var greenTool = stream.Tools.Add(toolName, ToolType.GreenLegacy) as IGreenTool;
                        greenTool.Type = ToolType.GreenStandard;
                        return greenTool;

                    case SupportedMode.Segmentation:
                        var redTool = stream.Tools.Add(toolName, ToolType.RedLegacy) as IRedTool;
                        redTool.Type = ToolType.RedStandard;
                        return redTool;
                    // Other modes create no tool and return null, so callers must check the
                    // result.
                    default:
                        return null;
                }

            }
            catch (Exception e)
            {
                // Any failure, including a null from the as cast, is rethrown as a plain Exception
                // whose text carries the caught message. Its inner exception is a new
                // NullReferenceException, not the caught one.
                throw new Exception($"ConvertToRaltefen AddTool Failed {e.Message}", new NullReferenceException());
            }
        }

        public ITool CloneTool(string toolName, ITool existedTool, IStream stream)
        {
            try
            {
                // The number is taken before Clone runs, so a clone that throws still uses up its
                // number.
                toolName += _toolCnt++;

                ITool cloneTool = existedTool.Clone(toolName);
                
                return cloneTool;

            }
            catch (Exception e)
            {
                throw new Exception($"ConvertToRaltefen CloneTool Failed {e.Message}", new NullReferenceException());
            }
        }



        public System.Windows.Shapes.Line CreateLine(ILabelData data, Point[] newPts)
        {
            try
            {
                // Only the first and last points are used, so a multi-point line becomes one
                // straight segment between its ends. Round caps extend each end by half the stroke
                // thickness.
                Line line = new Line()
                {
                    Stroke = new SolidColorBrush(System.Windows.Media.Colors.White),
                    StrokeThickness = data.StrokeThickness,
                    X1 = newPts[0].X,
                    Y1 = newPts[0].Y,
                    X2 = newPts[newPts.Length - 1].X,
                    Y2 = newPts[newPts.Length - 1].Y,
                    StrokeStartLineCap = PenLineCap.Round,
                    StrokeEndLineCap = PenLineCap.Round
                };

                return line;
            }
            catch (Exception exs)
            {
                // Any failure, such as an empty point array at newPts[0], returns null.
                // ConvertDrawDataFromTalmeVo turns that null into an exception.
                return null;
            }
        }

        public System.Windows.Shapes.Ellipse CreateEllipse(ILabelData data, Point[] newPts)
        {
            try
            {
                // Filled white with a 1-pixel stroke. data.StrokeThickness is not used for this
                // closed shape.
                Ellipse ellipse = new Ellipse()
                {
                    Stroke = new SolidColorBrush(System.Windows.Media.Colors.White),
                    Fill = new SolidColorBrush(System.Windows.Media.Colors.White),
                    StrokeThickness = 1
                };

                var first = newPts[0];
                var last = newPts[newPts.Length - 1];
                // The two corner points can come in either order: Abs gives the size, and the
                // smaller coordinate gives the top-left. For example, first (30,40) and last
                // (10,70) give width 20 and height 30, placed at left 10, top 40.
                double width = Math.Abs(first.X - last.X);
                double height = Math.Abs(first.Y - last.Y);

                ellipse.Width = width;
                ellipse.Height = height;
                Canvas.SetLeft(ellipse, first.X <= last.X ? first.X : last.X);
                Canvas.SetTop(ellipse, first.Y <= last.Y ? first.Y : last.Y);

                return ellipse;

            }
            catch (Exception exs)
            {
                return null;
            }
        }

        public System.Windows.Shapes.Rectangle CreateRectangle(ILabelData data, Point[] newPts)
        {
            try
            {
                // Same corner handling as CreateEllipse: a filled white box spanning the first and
                // last points.
                Rectangle rectangle = new Rectangle()
                {
                    Stroke = new SolidColorBrush(System.Windows.Media.Colors.White),
                    Fill = new SolidColorBrush(System.Windows.Media.Colors.White),
                    StrokeThickness = 1
                };
                var first = newPts[0];
                // The last index comes from data.Points, not newPts; both arrays have the same
                // length when called from ConvertDrawDataFromTalmeVo.
                var last = newPts[data.Points.Length - 1];
                double width = Math.Abs(first.X - last.X);
                double height = Math.Abs(first.Y - last.Y);

                rectangle.Width = width;
                rectangle.Height = height;
                Canvas.SetLeft(rectangle, first.X <= last.X ? first.X : last.X);
                Canvas.SetTop(rectangle, first.Y <= last.Y ? first.Y : last.Y);

                return rectangle;
            }
            catch (Exception exs)
            {
                return null;
            }

        }

        public System.Windows.Shapes.Polyline CreatePolyLine(ILabelData data, Point[] newPts)
        {
            try
            {
                PointCollection polylinePoints = new PointCollection();
                // Every point is kept in order, unlike CreateLine, which uses only the end points.
                foreach (var point in newPts)
                {
                    polylinePoints.Add(point);
                }

                // Has no Fill, so only the stroke appears in the mask, at the label's thickness
                // with round joins and caps.
                Polyline polyline = new Polyline()
                {
                    Stroke = new SolidColorBrush(System.Windows.Media.Colors.White),
                    StrokeThickness = data.StrokeThickness,
                    FillRule = FillRule.Nonzero,
                    Points = polylinePoints,
                    StrokeLineJoin = PenLineJoin.Round,
                    StrokeEndLineCap = PenLineCap.Round,
                    StrokeStartLineCap = PenLineCap.Round
                };

                return polyline;
            }
            catch (Exception exs)
            {
                return null;
            }

        }

        public System.Windows.Shapes.Polygon CreatePolygon(ILabelData data, Point[] newPts)
        {
            try
            {
                PointCollection polygonPoints = new PointCollection();
                foreach (var point in newPts)
                {
                    polygonPoints.Add(point);
                }

                // Filled white; WPF closes the outline from the last point back to the first.
                Polygon polygon = new Polygon()
                {
                    Stroke = new SolidColorBrush(System.Windows.Media.Colors.White),
                    Fill = new SolidColorBrush(System.Windows.Media.Colors.White),
                    StrokeThickness = 1,
                    Points = polygonPoints
                };

                return polygon;
            }
            catch (Exception exs)
            {
                return null;
            }
        }

        public IImage ConvertDrawDataFromTalmeVo(ITool tool, List<ILabelData> datas, ViewKey viewKey)
        {

            // With nothing to draw it returns null, and callers then set no mask or regions for
            // this view.
            if (datas == null || datas.Count == 0)
            {
                return null;
            }

            // The canvas takes the size of the first view in this marking, so the drawing lines up
            // with that view.
            var ralteFenView = tool.Database.GetMarking(viewKey).Views[0];

            BeldeVia.Size ralteFenViewSize = ralteFenView.Size;

            // White shapes on a black background give a two-tone image: white where labeled, black
            // elsewhere.
            Canvas cvsSurface_TalmeVo = new Canvas()
            {
                Background = new SolidColorBrush(System.Windows.Media.Colors.Black),
                Width = ralteFenViewSize.Width,
                Height = ralteFenViewSize.Height
            };
            try
            {
                datas.ForEach(delegate (ILabelData data)
                {
                    List<Point> newPts = new List<Point>();
                    foreach (var pts in data.Points)
                    {
                        Point newPoint = pts;
                        // Points become relative to the ROI box origin. For example, (120,80) with
                        // minX 100 and minY 50 becomes (20,30).
                        newPoint.X -= minX;
                        newPoint.Y -= minY;
                        newPts.Add(newPoint);
                    }

                    // Shape names match case-sensitively; for example "polyLine" matches but
                    // "polyline" goes to default.
                    switch (data.Shape)
                    {
                        case "line":
                            Line line = CreateLine(data, newPts.ToArray());
                            if (line != null)
                            {
                                cvsSurface_TalmeVo.Children.Add(line);
                            }
                            else
                            {
                                // A null from a Create method throws, which ends the whole
                                // ForEach, so one bad shape discards the entire image.
                                throw new Exception("line migration failed", new NullReferenceException());
                            }
                            break;

                        case "polyLine":
                            Polyline polyline = CreatePolyLine(data, newPts.ToArray());
                            if (polyline != null)
                            {
                                cvsSurface_TalmeVo.Children.Add(polyline);
                            }
                            else
                            {
                                throw new Exception("polyLine migration failed", new NullReferenceException());
                            }
                            break;

                        case "rectangle":
                            Rectangle rect = CreateRectangle(data, newPts.ToArray());
                            if (rect != null)
                            {
                                cvsSurface_TalmeVo.Children.Add(rect);
                            }
                            else
                            {
                                throw new Exception("rectangle migration failed", new NullReferenceException());
                            }
                            break;

                        case "ellipse":
                            Ellipse ellipse = CreateEllipse(data, newPts.ToArray());
                            if (ellipse != null)
                            {
                                cvsSurface_TalmeVo.Children.Add(ellipse);
                            }
                            else
                            {
                                throw new Exception("ellipse migration failed", new NullReferenceException());
                            }
                            break;

                        case "polygon":
                            Polygon polygon = CreatePolygon(data, newPts.ToArray());
                            if (polygon != null)
                            {
                                cvsSurface_TalmeVo.Children.Add(polygon);
                            }
                            else
                            {
                                throw new Exception("polygon migration failed", new NullReferenceException());
                            }
                            break;

                        // This return leaves only the current delegate call, so unknown shapes are
                        // skipped and the remaining labels are still drawn.
                        default:
                            return;
                    }
                });


                // The PNG stream from the rendered canvas is wrapped as a WpfImage.
                IImage img = new BeldeVia.UI.WpfImage(ConvertCanvasToStream(cvsSurface_TalmeVo));

                return img;
            }
            catch (Exception e)
            {
                // The error box is posted to the UI thread, and the method returns null without
                // waiting for it to close.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    BeldeVia.UI.WindowService.ShowMessageBox("An unknown error occurred while converting mask data", "Convert Mask Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                });

                return null;
            }

        }


        private Stream ConvertCanvasToStream(Canvas surface)
        {
            // Remeber the current size
            Transform trans = surface.LayoutTransform;
            surface.LayoutTransform = null;
            Size size = new Size(surface.Width, surface.Height);
            // Measure and arrange 
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // Resize and render it
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(surface);

            MemoryStream surface_TalmeVoStreamTrain = new MemoryStream();
            MemoryStream surface_TalmeVoStreamTest = new MemoryStream();

            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));
            // Save leaves the stream's position at the end of the written PNG data.
            pngEncoder.Save(surface_TalmeVoStreamTest);

            surface.LayoutTransform = trans;

            return surface_TalmeVoStreamTest;
        }


        private void ConvertLabelData_ToMultiRegionData(List<string> classes, IImageInfo imageInfo, IManualRegionOfInterest roi, IRedTool tool, ViewKey viewKey)
        {
        }

        /// <summary>
        /// TalmeVo 단일 마크 Json 파일 -> RalteFen Class 설정
        /// </summary>
        public void SetClassInfoToRalteFen(ITool tool, Dictionary<string, string> classInfo)
        {
            // Each collected group, for example "class:NG,type:TalmeVo Train", is split on ','.
            // Each part is applied with the whole group name as filter, so every view in that
            // group gets both the tag and the set.
            foreach (var groupName in _groupDic)
            {
                var itemGroups = groupName.Split(',');
                for (int i = 0; i < itemGroups.Length; i++)
                {
                    SetByGroupName(groupName, itemGroups[i], tool);
                }
            }

            // Runs with an empty filter and empty group name only after every group name has been
            // used as a filter above.
            tool.Database.SetViewGroup("", "");
            tool.Wait();

            // Only samples in the "TalmeVo Train" set are flagged for training. Each Database call
            // is followed by Wait, so the next step sees its result.
            tool.Database.SetTrainFlag("sets='TalmeVo Train'", true);
            tool.Wait();

            // The train set is shown green (#008000) and the test set dark red (#800000).
            tool.Database.ChangeSetColor("TalmeVo Train", "#008000");
            tool.Wait();
            tool.Database.ChangeSetColor("TalmeVo Test", "#800000");
            tool.Wait();

            var summary = tool.Database.Summary("");
            tool.Wait();
        }

        private void SetByGroupName(string groupName, string unitGroup, ITool tool)
        {
            // For example, "class:NG" splits into ["class","NG"]. A value containing another ':'
            // gives more than two parts and is ignored.
            var args = unitGroup.Split(':');
            switch (args[0])
            {
                case "class":
                    if (args.Length != 2 || string.IsNullOrEmpty(args[1]))
                        return;
                    // Tags are applied only when the tool is an IGreenTool; other tools skip the
                    // class part.
                    if (tool is IGreenTool greenTool)
                    {
                        greenTool.Database.Tag($"group='{groupName}'", args[1]);
                    }
                    break;
                case "type":
                    if (args.Length != 2 || string.IsNullOrEmpty(args[1]))
                        return;
                    // Adds every view of the group to the named set, for example "TalmeVo Test".
                    tool.Database.AddSamplesToSet($"group='{groupName}'", args[1]);
                    break;
            }

            // Unknown keys, such as the empty part from a group that starts with ",type:", reach
            // this Wait. Malformed class or type parts return above without waiting.
            tool.Wait();
        }

        /// <summary>
        /// 지우지 마시오
        /// </summary>
        public void SetRegionsToRalteFen(IImageInfo target, ITool tool, ViewKey viewKey)
        {
            // mask 변경
            if (target.Masks != null && target.Masks.Count > 0)
            {
                // Invoke runs the drawing on the UI thread, where the Canvas and shapes must be
                // built, and blocks until SetViewMask has finished.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // IImage 만들어 오기(WpfImage로 받아옴)
                    IImage img = ConvertDrawDataFromTalmeVo(tool, target.Masks, viewKey);
                    if (img != null)
                    {
                        // Set only when conversion produced an image. A failed conversion leaves
                        // the view's mask unchanged and has already queued an error box.
                        tool.Database.SetViewMask(viewKey.ToFilterString(), img);
                        tool.Wait();
                    }
                });
            }

            // Label setting at red tools only
            if (tool.Type == ToolType.RedStandard || tool.Type == ToolType.RedLegacy)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var redTool = tool as IRedTool;
                    if (target.Labels != null && target.Labels.Count > 0)
                    {
                        // Views with labels are first marked "bad", and the drawn labels are then
                        // stored as "defect" regions. Views without labels get an empty label
                        // instead.
                        redTool.Database.LabelViews(viewKey.ToFilterString(), "bad");
                        IImage img = ConvertDrawDataFromTalmeVo(tool, target.Labels, viewKey);
                        if (img != null)
                        {
                            redTool.Database.SetRegionsImage(viewKey, "defect", img);
                            redTool.Wait();
                        }
                    }
                    else
                    {
                        redTool.Database.LabelViews(viewKey.ToFilterString(), string.Empty);
                    }
                });
            }
        }

        public void SetROI(ITool tool)
        {
            // Requires GetROI to have run for every image. For example, min (5,20) and max
            // (110,110) give offset (5,20) and size 105x90 in pixels.
            var roi = tool.RegionOfInterest as IManualRegionOfInterest;
            roi.Parameters.Units = UnitsMode.Pixel;
            roi.Parameters.Offset = new BeldeVia.Point(minX, minY);
            roi.Parameters.Size = new BeldeVia.Size(maxX - minX, maxY - minY);
            tool.Database.Process("", false, null);
        }

        public void GetROI(IImageInfo target)
        {
            //단일 ROI 추가
            if (!target.InfoROIAlreadySet)
            {
                // The first ROI seen sets the min bounds; later ROIs lower them only through the
                // comparison below.
                if(!_minSet)
                    minX = target.InfoROIPosX;
                
                if(!_minSet)
                    minY = target.InfoROIPosY;
                _minSet = true;

                // Example: ROI (10,20) of 100x50 and then ROI (5,30) of 40x80. After the first,
                // min is (10,20) and max (110,70). After the second, min is (5,20) and max
                // (110,110).
                if (minX > target.InfoROIPosX)
                    minX = target.InfoROIPosX;
                
                if (minY > target.InfoROIPosY)
                    minY = target.InfoROIPosY;

                // The far edges are position plus size.
                if (target.InfoROIPosX + target.InfoROIWidth > maxX)
                    maxX = target.InfoROIPosX + target.InfoROIWidth;
                
                if (target.InfoROIPosY + target.InfoROIHeight > maxY)
                    maxY = target.InfoROIPosY + target.InfoROIHeight;
            }
            //다중 ROI 추가
            else if (target.InfoROIAlreadySet)
            {
                // InfoROIData's X, Y, Width and Height are merged by the same rules as the integer
                // fields above.
                if (!_minSet)
                    minX = target.InfoROIData.X;

                if (!_minSet)
                    minY = target.InfoROIData.Y;
                _minSet = true;

                if (minX > target.InfoROIData.X)
                    minX = target.InfoROIData.X;
                
                if (minY > target.InfoROIData.Y)
                    minY = target.InfoROIData.Y;

                if (target.InfoROIData.X + target.InfoROIData.Width > maxX)
                    maxX = target.InfoROIData.X + target.InfoROIData.Width;
                
                if (target.InfoROIData.Y + target.InfoROIData.Height > maxY)
                    maxY = target.InfoROIData.Y + target.InfoROIData.Height;
            }

            
        }

        public string GetGroupName(IImageInfo target)
        {
            //Sample group이름 결정
            //class와 set을 결합하여 group을 결합

            string groupName = string.Empty;

            // Example: class "NG" in set "3" gives "class:NG,type:TalmeVo Test". Sets "1" and "2"
            // both map to train; any other set adds no type.
            if (!string.IsNullOrEmpty(target.SelectedClassName))
                groupName += "class:" + target.SelectedClassName;

            if (!string.IsNullOrEmpty(target.Set))
            {
                // Sets are compared as exact strings, so "01" or " 1" add no type.
                if (target.Set == "1" || target.Set == "2")
                    groupName += ",type:" + "TalmeVo Train";
                else if (target.Set == "3")
                    groupName += ",type:" + "TalmeVo Test";
            }

            // If both parts are empty the result is "", which SetImageInfoToRalteFen does not
            // collect. With only a set, the name starts with ",type:", for example ",type:TalmeVo
            // Train".
            return groupName;
        }

        public void SetImageInfoToRalteFen(IImageInfo target, ITool tool, ViewKey viewKey)
        {
            string groupName = GetGroupName(target);

            //DIC에 groupName 넣기 (called from Parallel.ForEach: the check and the add hold the list's lock)
            lock (_groupDic)
            if (!string.IsNullOrEmpty(groupName) && !_groupDic.Contains(groupName))
            { 
                _groupDic.Add(groupName);
            }

            //Sample의 Group만 지정
            tool.Database.SetViewGroup(viewKey.ToFilterString(), groupName);
        }


        /// <summary>
        /// 각 모델 별 훈련 파라미터 값 매칭
        /// </summary>
        private void MatchingParametersEachTool(IRedHighDetailParameters toolParams, IModelParam modelParams, IHighDetailModel model)
        {
            // Either null means nothing is copied. That happens when SetModelParameterToRalteFen's
            // as cast does not match the tool's parameter type.
            if (toolParams == null || modelParams == null)
                return;
            
            toolParams.CountEpochs = modelParams.CountEpochs;
            toolParams.MinimumEpochs = modelParams.MinimumEpochs;
            // ModelType 8 gives "sensitive"; any other value gives "contextual".
            toolParams.NetworkType = modelParams.ModelType == 8 ? "sensitive" : "contextual";

            // Without the product code reported by Dongle, a contextual choice becomes "sensitive"
            // and the model is marked IsContextual.
            if (!Dongle.Instance.TestRalteFenProductCode(Dongle.ProductCode.RalteFen_4_3_Automation)
                && toolParams.NetworkType.ToUpper() == "CONTEXTUAL")
            {
                model.IsContextual = true;
                toolParams.NetworkType = "sensitive";
            }

            toolParams.PatchSize = $"{modelParams.PatchWidth}x{modelParams.PatchHeight}";

            // Only the width is checked, so 512x512 and 512x256 both become "256x256" when
            // IsContextual is true. IsContextual may already be true from an earlier call, because
            // nothing here resets it.
            if (model.IsContextual && modelParams.PatchWidth == 512)
                toolParams.PatchSize = "256x256";

            // This writes back into modelParams too: a Stride of 4 becomes 10 in both objects.
            if (modelParams.Stride < 10)
                modelParams.Stride = 10;

            toolParams.Stride = modelParams.Stride;
            toolParams.ValidationSetRatio = modelParams.ValidationSetRatio;
            toolParams.Patience = modelParams.Patience;
            toolParams.UseHFlip = modelParams.UseHFlip;
            toolParams.UseVFlip = modelParams.UseVFlip;
            toolParams.UseRotation = modelParams.UseRotation;
            toolParams.UseRotation90 = modelParams.UseRotation90;
            toolParams.UseZoomIn = modelParams.UseZoomIn;
            toolParams.UseColorwise = modelParams.UseColorwise;
            toolParams.UseGradation = modelParams.UseGradation;
            toolParams.UseDistortion = modelParams.UseDistortion;
            toolParams.UseContrast = modelParams.UseContrast;
            toolParams.UseLuminance = modelParams.UseLuminance;
            toolParams.UseSharpen = modelParams.UseSharpen;
            toolParams.UseBlur = modelParams.UseBlur;
            toolParams.UseNoise = modelParams.UseNoise;
            toolParams.NetworkModel = model.ModelCapacity;
        }
        private void MatchingParametersEachTool(IGreenHighDetailParameters toolParams, IModelParam modelParams, IHighDetailModel model)
        {
            if (toolParams == null || modelParams == null)
                return;

            // The green branch copies no network type, patch size or stride. It passes the model's
            // ClassWeights instead.
            toolParams.NetworkModel = model.ModelCapacity;
            toolParams.CountEpochs = modelParams.CountEpochs;
            toolParams.MinimumEpochs = modelParams.MinimumEpochs;
            toolParams.ValidationSetRatio = modelParams.ValidationSetRatio;
            toolParams.Patience = modelParams.Patience;
            toolParams.UseHFlip = modelParams.UseHFlip;
            toolParams.UseVFlip = modelParams.UseVFlip;
            toolParams.UseRotation = modelParams.UseRotation;
            toolParams.UseRotation90 = modelParams.UseRotation90;
            toolParams.UseZoomIn = modelParams.UseZoomIn;
            toolParams.UseColorwise = modelParams.UseColorwise;
            toolParams.UseGradation = modelParams.UseGradation;
            toolParams.UseDistortion = modelParams.UseDistortion;
            toolParams.UseContrast = modelParams.UseContrast;
            toolParams.UseLuminance = modelParams.UseLuminance;
            toolParams.UseSharpen = modelParams.UseSharpen;
            toolParams.UseBlur = modelParams.UseBlur;
            toolParams.UseNoise = modelParams.UseNoise;
            toolParams.ClassWeights = model.ClassWeights;
        }

        /// <summary>
        /// 모델 파라미터 설정
        /// </summary>
        public void SetModelParameterToRalteFen(ITool tool, IModelParam modelParam, IHighDetailModel model)
        {
            // A null modelParam or model returns before any parameter is touched.
            if (modelParam == null || model == null)
                return;

            // Only GreenStandard takes the classification branch; every other Type takes the
            // segmentation branch.
            if (tool.Type == ToolType.GreenStandard)
            {
                // ParametersBase is read through BeldeVia.ITool, which the ITool alias in this
                // file does not refer to.
                var classificationParams = ((BeldeVia.ITool)tool).ParametersBase as IGreenHighDetailParameters;
                MatchingParametersEachTool(classificationParams, modelParam, model);
            }
            else
            {
                var segmentationParams = ((BeldeVia.ITool)tool).ParametersBase as IRedHighDetailParameters;
                MatchingParametersEachTool(segmentationParams, modelParam, model);
            }
        }
    }
}
