/*
 * Holds the folder paths of the image sets used by the acceptance tests, each built by joining the
 * root returned by TestSettings.Share to a fixed relative path.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design.Serialization;

using AutomaticTest.Config;
using BeldeVia;
using BeldeVia.UI;
using BeldeVia.Training.UI;


using System.Windows.Threading;
using System.Drawing;



namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        #region Setting
        /// <summary>
        /// The relative part starts with a backslash and is joined by plain string concatenation,
        /// so no separator is added or removed between it and the share root.
        /// </summary>
        string GreenImagePath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\regNamingImg_Green\images";
        /// <summary>
        /// Each resize path points at a single leaf folder, not at the shared resize root.
        /// </summary>
        string GreenResizeTestPath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\04. resizeTest\images\bigWH\2";
        string GreenResizeBigHeightPath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\04. resizeTest\images\bigHeight";
        string RedImagePath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\Red";
        string BlueLocateImagePath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\Blue_Locate\screw";

        string BlueReadImagePath = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\Blue_Read\Btype";
        /// <summary>
        /// Two separate read image folders are kept, so the tests can choose either set.
        /// </summary>
        string BlueReadImagePath_2 = TestSettings.Share("_TalmevoDevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\02. RalteFen_Tool Image\Blue_Read\350x380";
        #endregion


    }
}
