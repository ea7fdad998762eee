/*
 * Static entity that, when inside an area, shows the area's level as floating text on clicks while
 * the area is locked.
 */
namespace Mimenia.SDK.Entities
{
	/// <summary>
	/// Static entity with non-blocked mode
	/// </summary>
	public class EntityStaticUnblocked : EntityStatic
	{
		#region Init

		protected override void Init()
		{
			base.Init();

		    // Map Click
		    if (Map != null)
		    {
		        var area = AreaManager.FindArea(ViewObjectPosition);
		        // Entities outside any area get no click handler and keep what the base class set.
		        if (area == null) return;

		        Map.IsClickableSet(this, true);
		        // && binds tighter than ||, so the text shows when the player is below the level
		        // of a locked area, or when the click is not current; otherwise the handler
		        // returns false.
		        Map.OnSelectFirst += delegate(bool _isCurrent)
		        {
		            // unit locked
		            if (Player.level < area.Level && !area.Unlocked || !_isCurrent)
		            {
		                SoaringText.instance.Init(area.Level, 1);
		                return true;
		            }
		            return false;
		        };
		    }
		}

		#endregion
	}
}
