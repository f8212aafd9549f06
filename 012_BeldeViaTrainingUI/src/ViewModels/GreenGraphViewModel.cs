/*
 * Shows ROC data for two classes from an XML summary. The first tag element holds the negative
 * class and the second the positive class. Assigning Summary queues a UI-thread refresh that
 * raises change notices, so bindings read the scores, ranges, AUC and threshold points from the
 * document again. Each getter queries Summary directly, so Summary must be set before any of them
 * is read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GalaSoft.MvvmLight.Threading;
using BeldeVia.Training;
using BeldeVia.Training.ToolExtensions;

namespace BeldeVia.Training.UI.ViewModels
{
  public class GreenGraphViewModel : RocGraphViewModel
  {
    public GreenGraphViewModel()
    {
    }

    private XmlDocument document;
    /// <summary>
    /// Setting null stores it but raises no refresh, so bindings keep the values they last read.
    /// </summary>
    public XmlDocument Summary
    {
      get => document;
      set
      {
        document = value;
        if (Summary != null) Update();
      }
    }

    /// <summary>
    /// Counts every tag element anywhere in the document, not only the two used for the curves.
    /// </summary>
    public int KnownClassesCount => Summary == null ? 0 : Summary.SelectNodes("//tag").Count;
    public string ClassA { get; set; }
    public string ClassB { get; set; }

    public void Update()
    {
      // Runs _Update at once when already on the UI thread, otherwise posts it to the dispatcher,
      // so Summary may be set from a worker thread.
      DispatcherHelper.CheckBeginInvokeOnUI(() => _Update());
    }
    /// <summary>
    /// If the first tag is missing, an empty string is parsed instead.
    /// </summary>
    protected override List<double> NegativeScores => ((Summary.SelectSingleNode("//tag[position() = 1]") as XmlElement)?.InnerText ?? "").ParseScores();
    protected override List<double> PositiveScores => ((Summary.SelectSingleNode("//tag[position() = 2]") as XmlElement)?.InnerText ?? "").ParseScores();
    protected XmlNode Element => document?.SelectSingleNode("");

    public override double AUC
    {
      get
      {
        // Summary must contain a tags element; the auc attribute is optional.
        var auc = Summary.SelectSingleNode("//tags").Attributes["auc"];
        // A missing auc attribute yields -1 rather than an exception.
        return auc == null ? -1 : double.Parse(auc.Value, CultureInfo.InvariantCulture);
      }
    }
    protected override Interval NegativeScoresRange
    {
      get
      {
        var range = Interval.Parse(Summary.SelectSingleNode("//tag[position() = 1]").Attributes["range"].Value);
        return new Interval(range.Lower, range.Upper);
      }
    }
    protected override Interval PositiveScoresRange => Interval.Parse(Summary.SelectSingleNode("//tag[position() = 2]").Attributes["range"].Value);
    /// <summary>
    /// x is 1 minus the second tag's recall, y is the first tag's recall plus its not_classified
    /// share; for example recalls 0.7 and 0.8 with not_classified 0.1 give (0.3, 0.9).
    /// </summary>
    public override Point LowerThresholdPoint
    {
      get
      {
        var negative = Summary.SelectSingleNode("//tag[position() = 1]");
        var positive = Summary.SelectSingleNode("//tag[position() = 2]");
        double TP = double.Parse(negative.Attributes["recall"].Value, CultureInfo.InvariantCulture);
        double NC = double.Parse(negative.Attributes["not_classified"].Value, CultureInfo.InvariantCulture);
        double TN = double.Parse(positive.Attributes["recall"].Value, CultureInfo.InvariantCulture);
        double FN = 1 - TN;
        double TTN = TP + NC;
        return new Point(FN, TTN);
      }
    }

    /// <summary>
    /// Unlike the lower point, not_classified comes from the second tag and is subtracted from x;
    /// recalls 0.7 and 0.8 with not_classified 0.1 give (0.2, 0.8).
    /// </summary>
    public override Point UpperThresholdPoint
    {
      get
      {
        var negative = Summary.SelectSingleNode("//tag[position() = 1]");
        var positive = Summary.SelectSingleNode("//tag[position() = 2]");
        double TP = double.Parse(negative.Attributes["recall"].Value, CultureInfo.InvariantCulture);
        double TN = double.Parse(positive.Attributes["recall"].Value, CultureInfo.InvariantCulture);
        double NC = double.Parse(positive.Attributes["not_classified"].Value, CultureInfo.InvariantCulture);
        double FN = 1 - TN - NC;
        double TTN = TP;
        return new Point(FN, TTN);
      }
    }

    private void _Update()
    {
      RaisePropertyChanged("AUC");
      RaisePropertyChanged("RocCurves");
      RaisePropertyChanged("LowerThresholdPoint");
      RaisePropertyChanged("UpperThresholdPoint");
      RaisePropertyChanged("KnownClassesCount");
    }
  }
}
