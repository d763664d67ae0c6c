/*
 * Data holder with a single store UI parameter index, defaulting to 0.
 */
namespace CNBData
{
	public class LoadUserUIParamDataConfig
	{
		public int store_ui_param_index;
	}
}
