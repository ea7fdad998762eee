using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The link from a view object back to its entity.
    /// </summary>
    public class EntityView : MonoBehaviour
    {
        public EntityBase Entity { get; set; }

        /// <summary>
        /// The node that holds the view's art: its first child, or itself.
        /// </summary>
        public Transform ChildNode
        {
            get { return transform.childCount > 0 ? transform.GetChild(0) : transform; }
        }
    }
}
