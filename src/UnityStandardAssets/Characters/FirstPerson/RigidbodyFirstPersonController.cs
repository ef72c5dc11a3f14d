/*
 * Moves a player that has a rigidbody. Start caches the body, the head bob, the audio sources and
 * the animator, initialises mouse look, and hands the animator and sources to Estatus.Init. Each
 * Update reads input, turns the view, and sets horizontal velocity. It also jumps, and it advances
 * a walk phase that drives the camera bob and the footstep sound.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        public Camera cam;
        public MouseLook mouseLook = new MouseLook();
        public float velocidad = 5f;
        public float fuerzasalto = 5f;
        public float longitudpaso = 4f;
        public AudioClip sonidopaso;

        private Rigidbody m_RigidBody;
        private modernoHeadBob m_HeadBob;
        private AudioSource[] m_Sources;
        private Animator m_Animator;
        private float m_TiempoBob;
        private bool m_Paso;

        private void Start()
        {
            m_RigidBody = GetComponent<Rigidbody>();
            m_HeadBob = GetComponent<modernoHeadBob>();
            m_Sources = GetComponents<AudioSource>();
            m_Animator = GetComponentInChildren<Animator>();
            mouseLook.Init(transform, cam.transform);
            GetComponent<Estatus>().Init(m_Animator, m_Sources);
        }

        private void Update()
        {
            bool agachado = Input.GetButton("Agacharse");
            // The player counts as on the ground only when vertical velocity is exactly zero.
            bool enSuelo = m_RigidBody.velocity.y == 0f;
            mouseLook.cogerInput();
            mouseLook.LookRotation(transform, cam.transform, m_Animator, agachado ? 1f : 0f);

            // The input is clamped to length 1, so pushing both axes is no faster than pushing
            // one: (1,0,1) becomes about (0.71,0,0.71).
            Vector3 entrada = Vector3.ClampMagnitude(new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0f, CrossPlatformInputManager.GetAxis("Vertical")), 1f);
            Vector3 horizontal = new Vector3(m_RigidBody.velocity.x, 0f, m_RigidBody.velocity.z);
            // Velocity is only overwritten while horizontal speed is at most velocidad. A faster
            // push, such as a knockback, is left alone, and the vertical component is always kept.
            if (entrada.magnitude > 0f && horizontal.magnitude <= velocidad)
            {
                Vector3 deseado = transform.rotation * entrada * velocidad;
                m_RigidBody.velocity = new Vector3(deseado.x, m_RigidBody.velocity.y, deseado.z);
            }
            if (enSuelo && Input.GetButtonDown("Jump"))
            {
                m_RigidBody.AddForce(Vector3.up * fuerzasalto, ForceMode.Impulse);
                mouseLook.jumpTiempo = 0f;
            }

            Vector3 bob = Vector3.zero;
            if (enSuelo && horizontal.magnitude > 0f)
            {
                // The phase grows by distance over longitudpaso and wraps into [0,1). At 5 m/s,
                // 1/120 s per frame and longitudpaso 4, it grows about 0.0104 per frame, so one
                // cycle takes 0.8 s.
                m_TiempoBob = (m_TiempoBob + horizontal.magnitude * Time.deltaTime / longitudpaso) % 1f;
                bob = m_HeadBob.doHeadBob(m_TiempoBob, agachado);
                bool paso = m_HeadBob.checkPaso(m_TiempoBob);
                // The sound plays only on the frame checkPaso turns true, so a step plays once
                // even if checkPaso stays true for several frames.
                if (paso && !m_Paso)
                {
                    m_Sources[0].clip = sonidopaso;
                    m_Sources[0].Play();
                }
                m_Paso = paso;
            }
            // When the player is airborne or standing still, bob stays zero and the camera target
            // returns to its original position.
            mouseLook.newCameraPosition = mouseLook.originalCameraPosition + bob;
            mouseLook.updateZoom(cam.transform, agachado, Time.deltaTime);
        }
    }
}
