// Stands in for the Unity engine: UnityEngine.UI.BaseMeshEffect: an effect that edits the mesh of the Graphic on its GameObject.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
