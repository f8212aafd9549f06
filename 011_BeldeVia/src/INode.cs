using System;
using System.Collections.Generic;
using Point = BeldeVia.Point;

#pragma warning disable 1591

namespace BeldeVia
{
    /// <summary>
    /// Defines a root node for a node pattern.
    /// </summary>
    /// <seealso cref="BeldeVia.INodeList"/>
    public interface INode
    {
        /// <summary>
        /// Defines node fielding. List contains the characters or symbols the node will be compared to. 
        /// </summary>
        List<String> Fielding { get; set; }

        /// <summary>
        /// Constructs a fielding list using a string.
        /// </summary>
        [Obsolete("Use Fielding to reference the fielding of a Node")]
        string Names { get; set; }

        /// <summary>
        /// Index of node for enumeration and indexing.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Node position in pixel.
        /// </summary>
        Point Position { get; set; }

        /// <summary>
        /// Flag for matching or not, if true matching will be angle sensitive.
        /// </summary>
        bool Oriented { get; set; }

        /// <summary>
        /// Angle of the node in [-180, 180] degrees. Angle is also trained.
        /// </summary>
        [ParameterType(180.0 / Math.PI, "°", "")]
        double Angle { get; set; }

        /// <summary>
        /// Size of node in pixel. If training is required, the node is trained with images of this size. 
        /// Size can be used to increase or decrease specificity of a node.
        /// </summary>
        double Size { get; set; }

        /// <summary>
        /// Node threshold for node matching [0,1].
        /// </summary>
        [ParameterType(100, "%", "[0,1]")]
        double Threshold { get; set; }
    }
}
