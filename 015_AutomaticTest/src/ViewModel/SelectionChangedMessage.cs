namespace AutomaticTest.ViewModel
{
    /// <summary>
    /// Sent through the MVVM Light default Messenger from TestWindow. A message carries either a
    /// selected step or a focus side (IsBefore), never both.
    /// </summary>
    public class SelectionChangedMessage
    {
        /// <summary>
        /// Scenario 화면의 선택된 시나리오
        /// </summary>
        public Model.StepSample ChangedTarget { get; set; }

        /// <summary>
        /// 선택 이벤트 시점
        /// </summary>
        public bool IsBefore { get; set; }
    }
}
