/*
 * Object pool built from a JSON list in Resources. On the first instance's Awake, it reads each
 * entry's prefab name and initial count, loads the prefab, and pre-creates that many inactive
 * clones under the pooler in a queue per name. CreateObject takes a clone from the queue named
 * after the enum value, or clones a new one when the queue is empty, then places and activates it.
 * The PoolableObject on each clone remembers that name, so RemoveObject hands it to DestroyObject,
 * which queues and hides it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// Config entry: prefab name, the loaded prefab, and how many clones to create up front.
/// </summary>
public struct PoolableObjectStruct
{
    public string m_ObjectName;
    public GameObject m_GameObject;
    public int m_PoolAmount;

    public PoolableObjectStruct(string _ObjectName, GameObject _GameObject, int _PoolAmount)
    {
        m_ObjectName = _ObjectName;
        m_GameObject = _GameObject;
        m_PoolAmount = _PoolAmount;
    }
}

/// <summary>
/// Per-name pool state: the queue of idle clones and the prefab used to clone more when it runs
/// dry.
/// </summary>
public struct PoolingDictionary
{
	public Queue<GameObject> m_PooledGameObjects;
	public GameObject m_GameObject;

	public PoolingDictionary(Queue<GameObject> _PooledGameObjects, GameObject _GameObject)
	{
		m_PooledGameObjects = _PooledGameObjects;
		m_GameObject = _GameObject;
	}
}

public class PoolableObject : MonoBehaviour
{
    /// <summary>
    /// Set each time the pooler hands this object out; RemoveObject needs it to find the right
    /// queue, so RemoveObject works only for objects handed out by the pooler.
    /// </summary>
    string m_ObjectName;

    public virtual void InitiateObject(string _newName)
    {
        m_ObjectName = _newName;
    }

    public virtual void RemoveObject()
    {
        GenericSingleton<ObjectPooler>.instance.DestroyObject(m_ObjectName, gameObject);
    }
}

public class ObjectPooler : GenericSingleton<ObjectPooler>
{
	Dictionary<string, PoolingDictionary> m_ObjectPoolDictionary = new Dictionary<string, PoolingDictionary>();
    List<PoolableObjectStruct> m_PoolableObjects = new List<PoolableObjectStruct>();

    protected override void Awake()
    {
        // Subscribed before base.Awake so the pools are built only by the first, persistent
        // instance.
        singletonNonOneSceneEvent += delegate ()
        {
            // Any failure while reading the config or building the pools is logged and swallowed,
            // leaving whatever pools were added before the failure.
            try
            {
                InitiatePoolableObjectsList();
                InitiatePoolingDictionary();
            }
            catch (System.Exception e)
            {
                Debug.LogError("ObjectPooler Error: " + e.ToString());
                Debug.LogWarning("No objects are pooled, or an error has occured!");
            }
        };

        base.Awake();
    }

    /// <summary>
    /// Initiates the poolable objects list.
    /// </summary>
    void InitiatePoolableObjectsList()
    {
        // The JSON must have an "ObjectPooler" array whose items carry "PrefabName" and
        // "InitialCount"; the prefab itself is loaded from the Prefabs folder under that name.
        TextAsset _IOPJson = Resources.Load<TextAsset>("Prefabs/_ObjectPooler");
        JsonData l_IOPData = JsonMapper.ToObject(_IOPJson.text);
        JsonData l_ObjectPooler = l_IOPData["ObjectPooler"];

        GameObject l_NewObj = null;
        string l_ResourcePath = string.Empty;
        string l_PrefabName = string.Empty;
        for (int a = 0; a < l_ObjectPooler.Count; a++)
        {
            l_PrefabName = l_ObjectPooler[a]["PrefabName"].ToString();
            l_ResourcePath = "Prefabs/" + l_PrefabName;
            l_NewObj = Resources.Load<GameObject>(l_ResourcePath);

            // InitialCount is read through its string form and Convert.ToInt32, so either a JSON
            // number or a numeric string works.
            m_PoolableObjects.Add(new PoolableObjectStruct(l_PrefabName, l_NewObj, System.Convert.ToInt32(l_ObjectPooler[a]["InitialCount"].ToString())));
        }
    }

    /// <summary>
    /// Initiates the pooling dictionary.
    /// </summary>
    public void InitiatePoolingDictionary()
    {
        for (int a = 0; a < m_PoolableObjects.Count; a++)
        {
            PoolableObjectStruct l_ObjectStruct = m_PoolableObjects[a];

            // Deactivating the loaded prefab makes every clone start inactive, including those
            // cloned later when a queue is empty.
            l_ObjectStruct.m_GameObject.SetActive(false);
            Queue<GameObject> l_NewQueue = new Queue<GameObject>();
            for (int b = 0; b < l_ObjectStruct.m_PoolAmount; b++)
            {
                GameObject l_NewObject = CloneNewPooledObject(l_ObjectStruct.m_GameObject);
                l_NewObject.transform.SetParent(transform);
                l_NewQueue.Enqueue(l_NewObject);
            }

            // Dictionary.Add throws on a repeated prefab name, which ends the whole build through
            // the catch in Awake.
            m_ObjectPoolDictionary.Add(l_ObjectStruct.m_ObjectName, new PoolingDictionary(l_NewQueue, l_ObjectStruct.m_GameObject));
        }
    }

    #region Main Functions
    /// <summary>
    /// Main object creation. Should be private, put in a wrapper delegate creation.
    /// </summary>
    /// <returns>The object creation.</returns>
    /// <param name="_WhichObject">Which object.</param>
    /// <param name="_Vector2Pos">_Vector2 position.</param>
    /// <param name="_Vector3Pos">_Vector3 position.</param>
    /// <param name="_Rotation">_Rotation.</param>
    /// <param name="_GetTransform">_Get transform.</param>
    /// <param name="_StayToWorldPos">If set to <c>true</c> stay to world position.</param>
    GameObject MainObjectCreation(PooledObjectsEnum _WhichObject = PooledObjectsEnum.Count, Vector2? _Vector2Pos = null, Vector3? _Vector3Pos = null, Quaternion? _Rotation = null, Transform _GetTransform = null, bool _StayToWorldPos = true)
    {
        // The enum value's name is the dictionary key, so each requested enum member must match a
        // PrefabName from the config.
        GameObject l_GrabbedObject = GrabGameObjectFromDictionary(_WhichObject.ToString());

        l_GrabbedObject.SetActive(true);

        Transform l_GetTransform = l_GrabbedObject.transform;
        l_GetTransform.SetParent(_GetTransform, _StayToWorldPos);
        // A Vector2 position sets z to 0, and a Vector3 position overrides it; with neither, the
        // object goes to the world origin. Scale is then reset to one, and rotation defaults to
        // identity.
        l_GetTransform.position = _Vector2Pos.HasValue ? (Vector3)_Vector2Pos.Value : Vector3.zero;
        if(_Vector3Pos.HasValue)
        {
            l_GetTransform.position = (Vector3)_Vector3Pos;
        }

        l_GetTransform.localScale = Vector3.one;
        l_GetTransform.rotation = _Rotation.HasValue ? (Quaternion)_Rotation : Quaternion.identity;

        return l_GrabbedObject;
    }

    /// <summary>
    /// Grab a game object out of the dictionary list.
    /// </summary>
    /// <returns>The game object from dictionary.</returns>
    /// <param name="_WhatObject">What object.</param>
    GameObject GrabGameObjectFromDictionary(string _WhatObject)
    {
        Queue<GameObject> l_ObjectQueue = m_ObjectPoolDictionary[_WhatObject].m_PooledGameObjects;

        // An empty queue never blocks a request: a fresh clone is made from the stored prefab, so
        // the pool can grow beyond InitialCount.
        GameObject l_ReturnedObject = (l_ObjectQueue.Count > 0) ? l_ObjectQueue.Dequeue() : CloneNewPooledObject(m_ObjectPoolDictionary[_WhatObject].m_GameObject);
        // Tags the object with its pool name on every hand-out, whether it came from the queue or
        // was just cloned.
        l_ReturnedObject.GetComponent<PoolableObject>().InitiateObject(_WhatObject);

        return l_ReturnedObject;
    }

    /// <summary>
    /// New objects cloning.
    /// </summary>
    /// <returns>The poolable object.</returns>
    /// <param name="_ReferenceGameObject">_Reference game object.</param>
    GameObject CloneNewPooledObject(GameObject _ReferenceGameObject)
    {
        GameObject l_NewObject = Instantiate(_ReferenceGameObject);

        // Guarantees a PoolableObject so GrabGameObjectFromDictionary can always call
        // InitiateObject on the clone.
        if (l_NewObject.GetComponent<PoolableObject>() == null)
        {
            l_NewObject.AddComponent<PoolableObject>();
        }

        return l_NewObject;
    }

    /// <summary>
    /// Destroyings the object.
    /// </summary>
    /// <param name="_objectName">_object name.</param>
    /// <param name="_whichObject">_which object.</param>
    public void DestroyObject(string _objectName, GameObject _whichObject)
    {
        // Returned objects go to the back of the queue and are parented back under the pooler
        // before being hidden.
        m_ObjectPoolDictionary[_objectName].m_PooledGameObjects.Enqueue(_whichObject);

        _whichObject.transform.SetParent(transform);
        _whichObject.SetActive(false);
    }
    #endregion

    #region Wrapper Functions
    public GameObject CreateObject(PooledObjectsEnum _WhichObject, Vector2 _Position, Quaternion _GetRotation)
    {
        return MainObjectCreation(_WhichObject, _Position, null, _GetRotation, null, true);
    }

    public GameObject CreateObject(PooledObjectsEnum _WhichObject, Vector3 _Position, Quaternion _GetRotation)
    {
        return MainObjectCreation(_WhichObject, null, _Position, _GetRotation, null, true);
    }

    /// <summary>
    /// Parents the object under the given transform, then places it at the world origin with
    /// identity rotation.
    /// </summary>
    public GameObject CreateObject(PooledObjectsEnum _WhichObject, Transform _GetTransform, bool _StayToWorldPos)
    {
        return MainObjectCreation(_WhichObject, null, null, null, _GetTransform, false);
    }
    #endregion
}
