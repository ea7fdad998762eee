/*
 * Visibility handlers act as a veto: the NPC's view is created only when every handler returns
 * true.
 */
using System;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A walking townsman whose view appears only while every OnThisVisibilityConfirm handler agrees.
    /// </summary>
    public class EntityNPC : EntityBase
    {
        public event Func<EntityBase, bool> OnThisVisibilityConfirm;

        public bool IsVisibilityConfirmed
        {
            get
            {
                if (OnThisVisibilityConfirm == null)
                    return true;

                // Invoking the event directly would return only the last handler's answer, so each
                // handler is asked in turn and the loop stops at the first refusal. With no
                // handlers the NPC is visible.
                foreach (Func<EntityBase, bool> confirm in OnThisVisibilityConfirm.GetInvocationList())
                {
                    if (!confirm(this))
                        return false;
                }

                return true;
            }
        }

        public void ViewObjectCreate(Vector3 _position)
        {
            // The position is stored even when the view is not created.
            ViewObjectPosition = _position;
            if (IsVisibilityConfirmed)
                ViewObjectCreate();
        }
    }
}
