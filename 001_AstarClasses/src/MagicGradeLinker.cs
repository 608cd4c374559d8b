/*
 * Shows an item's grade as marks: SetItem puts every mark on layer 0, then puts marks for grades 3
 * up to UIGrade on layer 8; UIGrade 5 sets grades[0] to grades[2].
 */
using UnityEngine;

public class MagicGradeLinker : ItemLinkerBase
{
    private GeneralItem item_;
    public GeneralItem Item { get { return item_; } }

    public UIImageLabel[] grades;

    public override void SetItem(GeneralItem item)
    {
        foreach (UIImageLabel grade in grades)
        {
            grade.gameObject.layer = 0;
        }

        if (item == null)
            return;

        for (int i = 3; i <= int.Parse(item.database("UIGrade")); ++i)
        {
            grades[i - 3].gameObject.layer = 8;
        }

        item_ = item;
    }
}
