// Stand-in for the EZ GUI style UI kit's UIListItem: a button that is itself an item of a scroll list.
public class UIListItem : UIButton
{
}
