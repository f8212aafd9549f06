namespace PluginResources.ReportCreator {
    /// <summary>Strongly typed access to ResourcesReportCreator.resx (report creator plug-in texts).</summary>
    public class ResourcesReportCreator {
        private static global::System.Resources.ResourceManager resourceMan;

        internal ResourcesReportCreator() {
        }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("PluginResources.ReportCreator.ResourcesReportCreator", typeof(ResourcesReportCreator).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string _0Classes => ResourceManager.GetString("_0Classes", Culture);
        public static string _0Samples1Trained => ResourceManager.GetString("_0Samples1Trained", Culture);
        public static string Actual => ResourceManager.GetString("Actual", Culture);
        public static string AreaUnderCurveValueSummariesThisCurveWhereasThe => ResourceManager.GetString("AreaUnderCurveValueSummariesThisCurveWhereasThe", Culture);
        public static string AUC => ResourceManager.GetString("AUC", Culture);
        public static string Bad => ResourceManager.GetString("Bad", Culture);
        public static string CreatingReport => ResourceManager.GetString("CreatingReport", Culture);
        public static string Date => ResourceManager.GetString("Date", Culture);
        public static string Distribution => ResourceManager.GetString("Distribution", Culture);
        public static string Feature => ResourceManager.GetString("Feature", Culture);
        public static string Feature0Score10Position20Angle => ResourceManager.GetString("Feature0Score10Position20Angle", Culture);
        public static string Features => ResourceManager.GetString("Features", Culture);
        public static string Found => ResourceManager.GetString("Found", Culture);
        public static string Found__2 => ResourceManager.GetString("Found__2", Culture);
        public static string FScore => ResourceManager.GetString("FScore", Culture);
        public static string FScore__2 => ResourceManager.GetString("FScore__2", Culture);
        public static string Good => ResourceManager.GetString("Good", Culture);
        public static string HowToReadTheGraphs => ResourceManager.GetString("HowToReadTheGraphs", Culture);
        public static string HowToReadTheStatistics => ResourceManager.GetString("HowToReadTheStatistics", Culture);
        public static string InBetweenThoseLinesIsAGreyZoneInWhichThePieces => ResourceManager.GetString("InBetweenThoseLinesIsAGreyZoneInWhichThePieces", Culture);
        public static string Inter => ResourceManager.GetString("Inter", Culture);
        public static string Match0Score10Orientation => ResourceManager.GetString("Match0Score10Orientation", Culture);
        public static string Model => ResourceManager.GetString("Model", Culture);
        public static string Models => ResourceManager.GetString("Models", Culture);
        public static string moveTheMouseOverTheMarkingToGetDetailedInfoClick => ResourceManager.GetString("moveTheMouseOverTheMarkingToGetDetailedInfoClick", Culture);
        public static string NameOfTheModel => ResourceManager.GetString("NameOfTheModel", Culture);
        public static string NumberOfImagesTrainedTotalNumberOfImagesHaving => ResourceManager.GetString("NumberOfImagesTrainedTotalNumberOfImagesHaving", Culture);
        public static string NumberOfViewsTrainedTotalNumberOfViewsLabeled => ResourceManager.GetString("NumberOfViewsTrainedTotalNumberOfViewsLabeled", Culture);
        public static string Original => ResourceManager.GetString("Original", Culture);
        public static string Prec => ResourceManager.GetString("Prec", Culture);
        public static string Precision => ResourceManager.GetString("Precision", Culture);
        public static string Predicted => ResourceManager.GetString("Predicted", Culture);
        public static string ProcessingTime0010Msec => ResourceManager.GetString("ProcessingTime0010Msec", Culture);
        public static string Recall => ResourceManager.GetString("Recall", Culture);
        public static string Recall__2 => ResourceManager.GetString("Recall__2", Culture);
        public static string Region0Score10Area20Center => ResourceManager.GetString("Region0Score10Area20Center", Culture);
        public static string ROCReceiverOperatingCharacteristic => ResourceManager.GetString("ROCReceiverOperatingCharacteristic", Culture);
        public static string Showing0ViewsAccordingToFilter1 => ResourceManager.GetString("Showing0ViewsAccordingToFilter1", Culture);
        public static string ShowsTheNormalizedDistributionOfTheDeviationForBad => ResourceManager.GetString("ShowsTheNormalizedDistributionOfTheDeviationForBad", Culture);
        public static string ShowsTheSeparationOfTheClassesForAllPossible => ResourceManager.GetString("ShowsTheSeparationOfTheClassesForAllPossible", Culture);
        public static string TableHeader_Architecture => ResourceManager.GetString("TableHeader_Architecture", Culture);
        public static string Tag => ResourceManager.GetString("Tag", Culture);
        public static string TagOfTheClass => ResourceManager.GetString("TagOfTheClass", Culture);
        public static string TestSet0Views => ResourceManager.GetString("TestSet0Views", Culture);
        public static string The => ResourceManager.GetString("The", Culture);
        public static string TheConfusionMatrixIllustratesTheSeparationBetween => ResourceManager.GetString("TheConfusionMatrixIllustratesTheSeparationBetween", Culture);
        public static string TheGreenLineRepresentsTheThresholdBelowWhichAPiece => ResourceManager.GetString("TheGreenLineRepresentsTheThresholdBelowWhichAPiece", Culture);
        public static string TheRightmostColumnShowsifAnyTheNotClassified => ResourceManager.GetString("TheRightmostColumnShowsifAnyTheNotClassified", Culture);
        public static string TheTableShowsTheClassificationMetricsOverThe => ResourceManager.GetString("TheTableShowsTheClassificationMetricsOverThe", Culture);
        public static string Tool => ResourceManager.GetString("Tool", Culture);
        public static string Total => ResourceManager.GetString("Total", Culture);
        public static string TotalNumberOfImagesCalssifiedWithThisTag => ResourceManager.GetString("TotalNumberOfImagesCalssifiedWithThisTag", Culture);
        public static string TotalNumberOfViewsClassifiedAsTheCorrespondingTag => ResourceManager.GetString("TotalNumberOfViewsClassifiedAsTheCorrespondingTag", Culture);
        public static string Train => ResourceManager.GetString("Train", Culture);
        public static string Train__2 => ResourceManager.GetString("Train__2", Culture);
        public static string Trained => ResourceManager.GetString("Trained", Culture);
        public static string TrainingSet0Views => ResourceManager.GetString("TrainingSet0Views", Culture);
        public static string Untrained => ResourceManager.GetString("Untrained", Culture);
        public static string Views => ResourceManager.GetString("Views", Culture);
    }
}
