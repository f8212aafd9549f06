using BeldeVia.VisionPro.Records;
using System.Runtime.CompilerServices;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.Inspection;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.FGGroup.Graphic;
using System.Collections.Generic;
using Cognex.VisionPro.ToolGroup.Internal;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ToolBlock;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// A record for one tool that controls which region graphics are shown across its views.
    /// </summary>
    public interface IToolRecord : ICogRecord
    {
        /// <summary>
        /// Used to eliminate lot shown regions when a tag is checked/unchecked.
        /// </summary>
        void SetRegionGraphicsVisibility(bool visible);

        /// <summary>
        /// Used to eliminate lot shown regions of other tags. Hides all but a subtree
        /// rooted at toShow.
        /// </summary>
        void HideGraphicsForAllViewsBut(ViewRecord toShow);

        IEnumerable<ViewRecord> Views { get; }
    }
}
