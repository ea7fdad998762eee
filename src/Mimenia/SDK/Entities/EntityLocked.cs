/*
 * Static entity whose every click shows the localized LockedMessage as floating text and returns
 * true.
 */
namespace Mimenia.SDK.Entities
{
	/// <summary>
	/// Builder's mode
	/// </summary>
	public class EntityLocked : EntityStatic
	{
		public string LockedMessage = "comingsoon";

		#region Init

		protected override void Init()
		{
			base.Init();
            Map.OnSelectFirst += delegate(bool _isCurrent)
            {
                // comming soon message
                SoaringText.instance.Init(LockedMessage.Localize());
                return true;
            };
		}

		#endregion
	}
}
