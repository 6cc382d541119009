using Android.Content;

namespace Salad
{
	/// <summary>
	/// Picks one of several string resources at random, so a repeated message varies.
	/// </summary>
	public class MessageSelector
	{
		readonly Context context;

		public MessageSelector(Context context)
		{
			this.context = context;
		}

		public string Select(params int[] ids)
		{
			return context.Resources.GetString(ids[new SaladRandom().Next(ids.Length)]);
		}
	}
}
