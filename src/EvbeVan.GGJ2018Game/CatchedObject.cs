/*
 * Serializable pair of a GameObject and a 2D position, with read-write properties so Unity can
 * store it as Inspector data.
 */
using UnityEngine;

namespace EvbeVan.GGJ2018Game
{
    [System.Serializable]
    public struct CatchedObject
    {
        [SerializeField]
        GameObject m_CatchedGameObject;
        [SerializeField]
        Vector2 m_FixedPosition;

        public CatchedObject(GameObject _CatchedGameObject, Vector2 _FixedPosition)
        {
            m_CatchedGameObject = _CatchedGameObject;
            m_FixedPosition = _FixedPosition;
        }

        /// <summary>
        /// Because CatchedObject is a struct, setting this property on a copy read out of a list or
        /// another field changes only that copy, not the stored element.
        /// </summary>
        public GameObject CatchedGameObject
        {
            set { m_CatchedGameObject = value; }
            get { return m_CatchedGameObject; }
        }

        public Vector2 FixedPosition
        {
            set { m_FixedPosition = value; }
            get { return m_FixedPosition; }
        }
    }
}
