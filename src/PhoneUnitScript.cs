/*
 * A controllable phone unit in a group of units. Every frame it box-casts for ground and ceiling
 * contact and for overlapping pickups or hazards, and while selected it sways its sprite on a sine
 * wave. ControllableFunctions applies keyboard movement, variable-height jumps and the right-mouse
 * pull on transmissions. Selection changes physics constraints, layer and tint, so an unselected
 * unit is pinned horizontally and sits on the Ground layer, where other units' box-casts treat it
 * as floor.
 */
using UnityEngine;
using System.Collections;

namespace EvbeVan.GGJ2018Game
{
    public class PhoneUnitScript : PoolableObject, IPhoneUnit
    {
        int m_UnitID;
        public int UnitID
        {
            set { m_UnitID = value; }
            get { return m_UnitID; }
        }

        [Header("Parts")]
        [SerializeField]
        Transform m_SpritePartParentTransform;

        [SerializeField]
        SpriteRenderer[] m_SpriteRenderers; //[0] - Main Phone Sprite, [1] - Fore Phone Sprite

        [Header("Components")]
        [SerializeField]
        ParticleSystem m_ParticleSystem;

        [SerializeField]
        Rigidbody2D m_Rigidbody2D;

        [SerializeField]
        BoxCollider2D m_BoxCollider2D;

        [Space]
        [SerializeField]
        Vector3 m_SineWaveManipulation;
        float m_SineTime;

        public bool SetSelected
        {
            set
            {
                // Selected units freeze only rotation; unselected ones also freeze X, so they
                // cannot be pushed sideways.
                m_Rigidbody2D.constraints = value ? RigidbodyConstraints2D.FreezeRotation : (RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation);
                gameObject.layer = LayerMask.NameToLayer(value ? "Default" : "Ground");
                foreach (SpriteRenderer l_Renderer in m_SpriteRenderers)
                {
                    l_Renderer.color = value ? Color.white : Color.blue;
                }

                // Overrides the tint just set on the second renderer: it stays white and is fully
                // visible only while selected.
                m_SpriteRenderers[1].color = new Color(1f, 1f, 1f, value ? 1 : 0);
            }

            // Selection is read back from the constraints, so it is true only when exactly
            // FreezeRotation is set.
            get { return m_Rigidbody2D.constraints == RigidbodyConstraints2D.FreezeRotation; }
        }

        [Header("Values")]
        [SerializeField]
        float m_MoveSpeed = 5f;

        [Space]
        [SerializeField]
        float m_JumpForce = 15f;
        [SerializeField]
        float m_MaxJumpForce = 20f;
        [SerializeField]
        float m_additionalJumpForce = 0.68f;

        Vector2 m_NormalScale;
        bool m_onGround;
        bool m_onCeiling;

        void Start()
        {
            m_NormalScale = m_SpritePartParentTransform.localScale;
        }

        void Update()
        {
            BoxCastChecking();
            BoxCastToObjectChecking();

            if(SetSelected)
            {
                UpdateSineWaveManipuation(false);
            }
        }

        /// <summary>
        /// Controllable functions enabled when unit is active.
        /// </summary>
        public void ControllableFunctions()
        {
            MovementAndJump();
            ControlTransmissions();
        }

        /// <summary>
        /// Sway angle in degrees: x of m_SineWaveManipulation is the frequency and y the amplitude,
        /// while z, used in UpdateSineWaveManipuation, scales how fast m_SineTime advances.
        /// </summary>
        float SineWaveCalculated { get { return Mathf.Sin(m_SineTime * m_SineWaveManipulation.x) * m_SineWaveManipulation.y; } }
        public void InitiatePhoneUnit(int _SetID)
        {
            // Unit 0 starts selected, and every other unit starts unselected.
            SetSelected = (_SetID == 0) ? true : false;

            m_UnitID = _SetID;
            m_ParticleSystem.emissionRate = 0f;
            // A random starting phase between -15 and 15 gives each unit its own sway phase.
            m_SineTime = Random.Range(-15f, 15f);
            // Passing true applies the pose for the new phase without advancing time.
            UpdateSineWaveManipuation(true);
        }

        void UpdateSineWaveManipuation(bool _ToNormalize = false)
        {
            if (!_ToNormalize)
            {
                m_SineTime += Time.deltaTime * m_SineWaveManipulation.z;
            }
            
            m_SpriteRenderers[0].transform.eulerAngles = new Vector3(0f, 0f, SineWaveCalculated);
            // Scale grows with the absolute sway angle: at an angle of 0 it is 0.9896458, and at
            // 7.5 degrees it is about 1.49.
            float l_Modifier = 0.9896458f + (Mathf.Abs(SineWaveCalculated) / 15f);
            m_SpriteRenderers[3].transform.localScale = new Vector2(l_Modifier, l_Modifier);
        }

        void ControlTransmissions()
        {
            if(Input.GetMouseButton(1))
            {
                bool l_IsActive = false;

                // Every unlocked transmission is pulled toward this unit on each frame the right
                // button is held; locked ones are left alone.
                foreach (TransmissionObject l_Transmission in GenericSingleton<GameplayController>.instance.CurrentTransmissions)
                {
                    if(!l_Transmission.IsLocked)
                    {
                        l_Transmission.ComeToUnit(transform.position);
                        l_IsActive = true;
                    }
                }

                // The sound plays only on frames where at least one transmission was pulled.
                if(l_IsActive)
                {
                    GenericSingleton<GameController>.instance.PlaySound(SFX.TransmissionAttract, 0.5f);
                }
            }
        }

        void BoxCastToObjectChecking()
        {
            // A zero-distance box cast the size of the collider bounds acts as an overlap test
            // against the Overlapping and Pickup layers; only the first hit is handled per frame.
            RaycastHit2D _RayHit = Physics2D.BoxCast(transform.position, m_BoxCollider2D.bounds.size, 0f, Vector2.zero, 0f, (1 << LayerMask.NameToLayer("Overlapping")) | (1 << (LayerMask.NameToLayer("Pickup"))));
            if(_RayHit.collider != null)
            {
                switch(_RayHit.collider.tag)
                {
                    case "CollectForEnd":
                        // Deactivating the pickup first keeps the next frame's box cast from
                        // collecting it again.
                        _RayHit.collider.gameObject.SetActive(false);
                        GenericSingleton<GameController>.instance.PlaySound(SFX.GetMessage);
                        GenericSingleton<ObjectPooler>.instance.CreateObject(PooledObjectsEnum.MessageGetParticle, _RayHit.transform.position, Quaternion.identity);
                        GenericSingleton<GameplayController>.instance.EndItemCollected();
                        break;
                    case "Transmission":
                    case "Interference":
                    case "BluetoothDoor":
                        // The first argument is true only for Interference; transmissions and
                        // Bluetooth doors report harm with false.
                        GenericSingleton<GameplayController>.instance.PhoneUnitHarmed(_RayHit.collider.CompareTag("Interference"), m_UnitID);
                        break;
                }

            }
        }

        public void MovementAndJump()
        {
            // Only a raw axis of exactly 1 or -1 moves the unit, at m_MoveSpeed; the vertical
            // velocity is kept, so gravity and jumps are not disturbed.
            m_Rigidbody2D.velocity = new Vector2((Input.GetAxisRaw("Horizontal") == 1f || Input.GetAxisRaw("Horizontal") == -1f) ? Input.GetAxisRaw("Horizontal") * m_MoveSpeed : 0f, m_Rigidbody2D.velocity.y);
            if (Input.GetAxisRaw("Horizontal") == 1f)
            {
                m_ParticleSystem.emissionRate = 12.5f;
                m_SpritePartParentTransform.localScale = new Vector2(m_NormalScale.x, m_NormalScale.y);
            }
            else if (Input.GetAxisRaw("Horizontal") == -1f)
            {
                m_ParticleSystem.emissionRate = 12.5f;
                // Facing is flipped by negating the x scale of the sprite parent, using the scale
                // captured in Start.
                m_SpritePartParentTransform.localScale = new Vector2(-m_NormalScale.x, m_NormalScale.y);
            }
            else
            {
                m_ParticleSystem.emissionRate = 0f;
            }

            // GetButtonDown fires only on the press frame, and the unit must touch ground and have
            // no ground-layer body directly above.
            if (Input.GetButtonDown("Jump") && m_onGround && !m_onCeiling)
            {
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_JumpForce);
                GenericSingleton<GameController>.instance.PlaySound(SFX.UnitJump, 0.85f);
                StartCoroutine("HoldJumpSequence");
            }
        }

        void BoxCastChecking()
        {
            // Thin boxes 0.15 high and the collider's full width, centred on its bottom and top
            // edges, test for Ground-layer bodies; the hit result converts to true when a collider
            // was found. While selected, the unit is on Default, so its own collider is not found.
            m_onGround = Physics2D.BoxCast(m_BoxCollider2D.bounds.center - new Vector3(0f, m_BoxCollider2D.bounds.extents.y, 0f), new Vector2(m_BoxCollider2D.bounds.extents.x * 2f, 0.15f), 0f, Vector2.zero, 0f, (1 << LayerMask.NameToLayer("Ground")));
            m_onCeiling = Physics2D.BoxCast(m_BoxCollider2D.bounds.center + new Vector3(0f, m_BoxCollider2D.bounds.extents.y, 0f), new Vector2(m_BoxCollider2D.bounds.extents.x * 2f, 0.15f), 0f, Vector2.zero, 0f, (1 << LayerMask.NameToLayer("Ground")));
        }

        IEnumerator HoldJumpSequence()
        {
            yield return new WaitForFixedUpdate();

            // With the default values and ignoring gravity, holding jump adds 0.68 per physics
            // step from 15. After seven steps the velocity is 19.76, still under 20, so one more
            // step gives 20.44 and the loop ends. Releasing jump, hitting a ceiling or starting to
            // fall ends it earlier.
            while (Input.GetButton("Jump") && !m_onCeiling && m_Rigidbody2D.velocity.y > 0f && m_Rigidbody2D.velocity.y < m_MaxJumpForce)
            {
                yield return new WaitForFixedUpdate();
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_Rigidbody2D.velocity.y + m_additionalJumpForce);
            }

            yield return null;
        }
    }
}
