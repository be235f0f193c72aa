// Stand-in for Unity's engine: adding a RectTransform to a GameObject replaces its Transform, as UI objects have one.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        internal RectTransform UseRectTransform()
        {
            if (m_pTransform is RectTransform pRect)
            {
                return pRect;
            }
            Transform pOld = m_pTransform;
            RectTransform pNew = new RectTransform();
            pNew.m_pGameObject = this;
            pNew.localPosition = pOld.localPosition;
            pNew.localRotation = pOld.localRotation;
            pNew.localScale = pOld.localScale;
            pNew.m_pParent = pOld.m_pParent;
            if (pOld.m_pParent != null)
            {
                pOld.m_pParent.m_lChildren[pOld.m_pParent.m_lChildren.IndexOf(pOld)] = pNew;
            }
            foreach (Transform pChild in pOld.m_lChildren)
            {
                pChild.m_pParent = pNew;
                pNew.m_lChildren.Add(pChild);
            }
            m_lComponents[m_lComponents.IndexOf(pOld)] = pNew;
            m_pTransform = pNew;
            return pNew;
        }
    }
}
