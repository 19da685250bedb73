/*
 * Abstract base for share objects; each subclass supplies InitObject.
 */
namespace Garvibex.UI
{
    using UnityEngine;

    public abstract class ShareObject : MonoBehaviour
    {
        protected abstract void InitObject();
    }
}
