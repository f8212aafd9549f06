/*
 * Plain data row of a class name and four integer counts, with no change notification.
 */
using GalaSoft.MvvmLight;

namespace RalbeLor.Model
{
    public class MultiRedInfoModel
    {
        public string ClassName { get; set; }
        public int LabelCount { get; set; }
        public int ImageCount { get; set; }
        public int AllLabel { get; set; }
        public int AllImage { get; set; }
    }
}
