/*
 * Declares the conversion of project data into BeldeVia training objects. It can add or clone a
 * tool on a stream, turn label data into WPF shapes and a BeldeVia image, and write model
 * parameters, class info, image info, regions and ROI into a tool. The using aliases bind ITool
 * and IStream to BeldeVia.Training and Point to System.Windows, so those short names resolve to
 * one type.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using BeldeVia;
using BeldeVia.Training;
using ITool = BeldeVia.Training.ITool;
using IStream = BeldeVia.Training.IStream;
using Point = System.Windows.Point;

namespace RalbeLor.Interface
{
    public interface IConvertService
    {
        ITool AddTool(string toolName, SupportedMode mode, IStream stream);
        ITool CloneTool(string toolName, ITool existedTool, IStream stream);
        /// <summary>
        /// Takes a tool, a list of label data and a view key, and returns one BeldeVia IImage.
        /// </summary>
        IImage ConvertDrawDataFromTalmeVo(ITool tool, List<ILabelData> datas, ViewKey viewKey);

        /// <summary>
        /// Each Create method builds one WPF shape from a label together with a separate Point
        /// array, so callers can pass points other than the label's own.
        /// </summary>
        Line CreateLine(ILabelData data, Point[] newPts);
        Ellipse CreateEllipse(ILabelData data, Point[] newPts);
        Rectangle CreateRectangle(ILabelData data, Point[] newPts);
        Polygon CreatePolygon(ILabelData data, Point[] newPts);
        Polyline CreatePolyLine(ILabelData data, Point[] newPts);

        /// <summary>
        /// Takes the target tool, the parameter set and the chosen model row together in one call.
        /// </summary>
        void SetModelParameterToRalteFen(BeldeVia.Training.ITool tool, IModelParam modelParam, IHighDetailModel model);
        /// <summary>
        /// Class info arrives as a string-to-string dictionary, the same type that
        /// IMigration.GetClassData returns.
        /// </summary>
        void SetClassInfoToRalteFen(BeldeVia.Training.ITool tool, Dictionary<string, string> classInfo);
        void SetImageInfoToRalteFen(IImageInfo target, BeldeVia.Training.ITool tool, BeldeVia.Training.ViewKey viewKey);
        void SetRegionsToRalteFen(IImageInfo target, BeldeVia.Training.ITool tool, BeldeVia.Training.ViewKey viewKey);
        string GetGroupName(IImageInfo target);

        /// <summary>
        /// GetROI takes only an image info and SetROI only a tool, and neither returns anything, so
        /// any ROI passed between them is held by the implementing object.
        /// </summary>
        void GetROI(IImageInfo target);
        void SetROI(BeldeVia.Training.ITool tool);
    }
}
