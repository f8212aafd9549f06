using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Drawing;

namespace BeldeVia
{
    /// <summary>
    /// A marking is a container of all results from what was done to add an image to a stream.
    /// Marking is generic, and shared among all tools available in RalteFen. Marking can therefore be used with all tools and do contain result specific for one tool only that might have no semantic meaning for other tools.
    /// </summary>
    public interface IMarking
    {
        /// <summary>
        /// Exports all results in this marking into a xml element
        /// </summary>
        XmlElement Export();


        /// <summary>
        /// Obtain the duration spent to process this marking.
        /// </summary>
        double Duration { get; }

        /// <summary>
        /// Obtain the duration spent to process ONLY the inspection stage for this marking.
        /// </summary>
        double DurationProcessOnly { get; }

        /// <summary>
        /// Obtain the duration spent to process ONLY the postprocess stage for this marking.
        /// </summary>
        double DurationPostProcess { get; }

        /// <summary>
        /// Image Info associated with the image added to the sample that created this marking. 
        /// </summary>
        IImageInfo ImageInfo { get; }

        /// <summary>
        /// Image Infos returned by IView associated with this marking.
        /// </summary>
        IEnumerable<IImageInfo> ImageInfos { get; }


        /// <summary>
        /// Contextual sets output.
        /// </summary>
        IEnumerable<ISetInfo> Sets { get; }


        /// <summary>
        /// Product-level output provided by product inspection tools.
        /// </summary>
        IProductSetInfo Product { get; }

        /// <summary>
        /// Date and time the sample containing this view was processed.
        /// </summary>
        DateTime Processed { get; }

        /// <summary>
        /// Date and time this marking was added to the database.
        /// </summary>
        DateTime Added { get; }

        /// <summary>
        /// The name of the tool generating this view.
        /// </summary>
        string ToolName { get; }

        /// <summary>
        /// The type of the tool generating this view.
        /// </summary>
        ToolType ToolType { get; }


        /// <summary>
        /// Returns the image of the view with the given index.
        /// </summary>
        IImage ViewImage(int viewIndex);

        /// <summary>
        /// See <see cref="IView"/>
        /// </summary>
        ReadOnlyCollection<IView> Views { get; }

        /// <summary>
        /// Returns true when the marking contains any set.
        /// </summary>
        bool HasSets { get; }

        /// <summary>
        /// Returns true when the marking contains any product.
        /// </summary>
        bool HasProduct { get; }
    }
}
