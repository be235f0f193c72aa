// Stand-in for Unity's Transform: local position, rotation and scale, composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public partial class Transform : Component, IEnumerable
    {
        /// <summary>
        /// Nothing here stops a transform from being parented under its own descendant. Unity
        /// refuses such a parent, but here the cycle would make root, position and lossyScale
        /// recurse without end.
        /// </summary>
        internal Transform m_pParent;
        internal readonly List<Transform> m_lChildren = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_pParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_pParent == null ? this : m_pParent.root; }
        }

        public int childCount
        {
            get { return m_lChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_lChildren[index];
        }

        public int GetSiblingIndex()
        {
            // Every transform without a parent reports index 0 here, and the two sibling-order
            // setters below do nothing for it. Unity orders root objects within their scene and
            // gives each one its own index.
            return m_pParent == null ? 0 : m_pParent.m_lChildren.IndexOf(this);
        }

        public void SetAsLastSibling()
        {
            if (m_pParent != null)
            {
                m_pParent.m_lChildren.Remove(this);
                m_pParent.m_lChildren.Add(this);
            }
        }

        public void SetAsFirstSibling()
        {
            if (m_pParent != null)
            {
                m_pParent.m_lChildren.Remove(this);
                m_pParent.m_lChildren.Insert(0, this);
            }
        }

        /// <summary>
        /// Enumerates a snapshot of the children, so detaching or reparenting children inside a
        /// foreach still visits each of them. Unity's enumerator reads the live child list by
        /// index, so such changes can make it skip children.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_lChildren).GetEnumerator();
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_pParent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_pParent))
            {
                return;
            }
            Vector3 vPos = position;
            Quaternion qRot = rotation;
            Vector3 vScale = lossyScale;
            bool bWasActive = gameObject.activeInHierarchy;
            if (m_pParent != null)
            {
                m_pParent.m_lChildren.Remove(this);
            }
            m_pParent = parent;
            if (parent != null)
            {
                parent.m_lChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = vPos;
                rotation = qRot;
                Vector3 vParentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Div(vScale.x, vParentScale.x), Div(vScale.y, vParentScale.y), Div(vScale.z, vParentScale.z));
            }
            bool bNowActive = gameObject.activeInHierarchy;
            if (bWasActive != bNowActive)
            {
                EngineHost.ActivationChanged(gameObject, bNowActive);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void DetachChildren()
        {
            foreach (Transform t in m_lChildren.ToArray())
            {
                t.SetParent(null, true);
            }
        }

        public Transform Find(string name)
        {
            Transform pCurrent = this;
            foreach (string sPart in name.Split('/'))
            {
                Transform pNext = null;
                foreach (Transform t in pCurrent.m_lChildren)
                {
                    if (t.name == sPart)
                    {
                        pNext = t;
                        break;
                    }
                }
                if (pNext == null)
                {
                    return null;
                }
                pCurrent = pNext;
            }
            return pCurrent;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 position
        {
            get { return m_pParent == null ? localPosition : m_pParent.TransformPoint(localPosition); }
            set { localPosition = m_pParent == null ? value : m_pParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_pParent == null ? localRotation : m_pParent.rotation * localRotation; }
            set { localRotation = m_pParent == null ? value : Quaternion.Inverse(m_pParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_pParent == null ? localScale : Vector3.Scale(m_pParent.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, point);
            return m_pParent == null ? v : m_pParent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = m_pParent == null ? point : m_pParent.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 vDir = worldPosition - position;
            if (vDir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(vDir);
            }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Both are plain fields with no link to localPosition or to any layout. In Unity, setting
        /// anchoredPosition or sizeDelta moves or resizes the RectTransform.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
