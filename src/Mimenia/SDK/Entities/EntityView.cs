using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The link from a view object back to its entity.
    /// </summary>
    public class EntityView : MonoBehaviour
    {
        public EntityBase Entity { get; set; }

        public Transform Transform
        {
            get { return transform; }
        }
    }
}
