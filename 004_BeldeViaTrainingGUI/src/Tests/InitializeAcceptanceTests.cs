/*
 * Declares, in one part of the partial acceptance test class, network share folder paths to image
 * sets as non-readonly instance strings, so any member of the class can read or reassign them.
 */
using Atlassian.Jira;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Windows;
using BeldeVia.Training.ControlTest.Messages.Navigation;
using BeldeVia.Training.GUI.Commands.Analysis;
using BeldeVia.Training.GUI.Commands.ImageSet;
using BeldeVia.Training.GUI.Commands.Navigation;
using BeldeVia.Training.GUI.Commands.Project;
using BeldeVia.Training.GUI.Controllers;
using BeldeVia.Training.GUI.Messages.Navigation;
using BeldeVia.Training.GUI.View.Dialogs;
using BeldeVia.Training.GUI.View.TestCustomControl;
using BeldeVia.Training.GUI.ViewModel;
using BeldeVia.Training.GUI.ViewModel.Analysis;
using BeldeVia.Training.Localization.Properties;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.Analysis.Messages.Messages;
using BeldeVia.Training.UI.Story.Commands.GoldenLabelRelocation;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Verbatim UNC path: the @ prefix keeps each backslash literal, so the leading double
        /// backslash names a network share instead of starting an escape.
        /// </summary>
        private string GreenImagePath = @"\\203.0.113.10\_TalmevoDevAndQA\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\regNamingImg_Green\images";
        /// <summary>
        /// Ends at the numbered folder 2 inside the bigWH folder of the resize test images.
        /// </summary>
        private string GreenResizeTestPath = @"\\203.0.113.10\_TalmevoDevAndQA\555_QA_TEST BASIS\04_테스트 데이터\04. resizeTest\images\bigWH\2";
        /// <summary>
        /// Shares the resize test root with the path above but stops at the bigHeight folder
        /// itself, with no numbered subfolder.
        /// </summary>
        private string GreenResizeBigHeightPath = @"\\203.0.113.10\_TalmevoDevAndQA\555_QA_TEST BASIS\04_테스트 데이터\04. resizeTest\images\bigHeight";
        /// <summary>
        /// Same host and tool image folder as the green path, but ends at Red with no images
        /// subfolder.
        /// </summary>
        private string RedImagePath = @"\\203.0.113.10\_TalmevoDevAndQA\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\Red";

    }
}
