/*
 * Declares one class definition: its numbers, UUID, ClassType, name, colour string, opacity and an
 * int short key.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IClassBaseModel
    {
        int Num { get; set; }
        int Idx { get; set; }
        string UUID { get; set; }
        // 서브라벨: Good Class || 서브라벨: Non-Defect Class || 노트레이블: Unlabeled
        ClassType ClassType { get; set; }   
        string ClassName { get; set; }
        string Color { get; set; }
        double Opacity { get; set; }
        int ShortKey { get; set; }
    }
}
