using RalbeLor.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using BeldeVia.UI;
using BeldeVia.Training.UI;
using BeldeVia.Training;
using BeldeVia;


namespace RalbeLor.Model
{
    /*
     * DataInfo(Mask.json에 저장되어 있는 정보)
     */

    /// <summary>
    /// Label Object(사용자가 ROI 내에 그려준 객체)
    /// </summary>
    public class Mask : ILabelData
    {
        /// <summary>
        /// Draw 객체 형태
        /// </summary>
        public string Shape { get; set; }
        /// <summary>
        /// Label 설정 값(해당 Object가 양품, 불량품인지)
        /// </summary>
        public int Class { get; set; }
        /// <summary>
        /// Object 두께
        /// </summary>
        public int StrokeThickness { get; set; }
        /// <summary>
        /// Object의 Point 값 저장 변수
        /// </summary>
        public System.Windows.Point[] Points { get; set; }
    }
}
