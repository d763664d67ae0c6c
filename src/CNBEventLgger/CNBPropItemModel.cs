/*
 * Data holder describing one prop item by its type, name and progress.
 */
namespace CNBEventLgger
{
	public class CNBPropItemModel
	{
		public CNBPropItemType item_type;
		public string item_name;
		public string progress;
	}
}
