/*
 * Turns mouse and scroll input into first-person camera behaviour: yaw on the character, clamped
 * pitch on the camera, a scroll-controlled camera offset, crouch and jump offsets, and a held
 * look-back view. Init must be called first to capture the starting rotations, the original pitch
 * limits and the default zoom values. cogerInput updates the zoom amounts from the scroll wheel.
 * updateZoom turns those amounts into a camera position and narrows the pitch limits as zoom
 * grows, and LookRotation applies the rotation and drives two animator layer weights from the
 * pitch. updateZoom and LookRotation share the rot flag: switching into or out of look-back snaps
 * the position, and the next LookRotation then turns the camera 180 degrees once.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 1.5f;
        public float YSensitivity = 2f;
        public bool clampVerticalRotation = true;
        public float MinimumX = -90F;
        public float MaximumX = 90F;
        public float smoothTime = 5f;
        private Vector3 refvelocity = Vector3.zero;
        public float smoothzoom = 0.3f;
        public float origenzoom = -4;
        /// <summary>
        /// firstback is true while not looking back, so a change in it marks a switch frame; rot
        /// requests the one-off turn in LookRotation.
        /// </summary>
        private bool firstback = true, rot;
        [HideInInspector] public bool mirandoatras;
        [HideInInspector] public float MinimumXorig, MaximumXorig;
        public bool smooth;
        [HideInInspector] public Vector3 newCameraPosition, originalCameraPosition;
        private Vector3 previousCameraPosition;
        public Vector3 proporcionzoom;
        public Vector3 velocidadzoom, cantidadagachamiento = new Vector3(0f, -0.5f, 0.2f);
        public float sensitivity;
        public Vector3 cantidadzoom;
        public float maxzoom;
        public bool desactivarZoom;

        public float jumpBob = -0.1f;
        /// <summary>
        /// -1 means no jump bob is running; a value from 0 counts up to jumpDuracion.
        /// </summary>
        [HideInInspector] public float jumpTiempo = -1;
        public float jumpDuracion = 0.6f;

        /// <summary>
        /// Animator layer indices, weighted by upward and downward pitch in LookRotation.
        /// </summary>
        public readonly int layercuerpoarriba = 4;
        public readonly int layercuerpoabajo = 5;

        private Quaternion m_CharacterTargetRot;
        private Quaternion m_CameraTargetRot;

        public void Init(Transform character, Transform camera)
        {
            m_CharacterTargetRot = character.localRotation;
            m_CameraTargetRot = camera.localRotation;

            MinimumXorig = MinimumX;
            MaximumXorig = MaximumX;

            // With these values velocidadzoom is -0.2 on y and 2 on z per scroll unit, and the
            // starting zoom is 0.4 on y and -4 on z.
            maxzoom = -6;
            proporcionzoom.y = -0.1f;
            proporcionzoom.z = 1f;
            sensitivity = 2f;
            velocidadzoom.y = proporcionzoom.y * sensitivity;
            velocidadzoom.z = proporcionzoom.z * sensitivity;
            cantidadzoom.y = origenzoom * proporcionzoom.y;
            cantidadzoom.z = origenzoom * proporcionzoom.z;

            originalCameraPosition = camera.localPosition;
            previousCameraPosition = camera.localPosition;
        }

        public void cogerInput()
        {
            if (!desactivarZoom)
            {
                // Keeps cantidadzoom.z between maxzoom * proporcionzoom.z and 0 (-6 to 0 with
                // Init's values). A step past 0 clamps to 0, and once z is at or beyond -6 only a
                // step back inside is taken; otherwise z is pinned to -6. Example: z -4 and a
                // scroll of 0.1 give -3.8.
                if (cantidadzoom.z <= 0f)
                {
                    if (cantidadzoom.z > maxzoom * proporcionzoom.z)
                    {
                        if (cantidadzoom.z + Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.z <= 0)
                        {
                            cantidadzoom.z += Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.z;
                        }
                        else
                        {
                            cantidadzoom.z = 0f;
                        }
                    }
                    else if (cantidadzoom.z + Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.z > maxzoom * proporcionzoom.z)
                    {
                        cantidadzoom.z += Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.z;
                    }
                    else
                    {
                        cantidadzoom.z = maxzoom * proporcionzoom.z;
                    }
                }
                // Mirrors the z logic for y, whose range is 0 to 0.6 because proporcionzoom.y is
                // negative, so scrolling moves y the opposite way to z.
                if (cantidadzoom.y >= 0f)
                {
                    if (cantidadzoom.y < maxzoom * proporcionzoom.y)
                    {
                        if (cantidadzoom.y + Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.y >= 0)
                        {
                            cantidadzoom.y += Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.y;
                        }
                        else
                        {
                            cantidadzoom.y = 0f;
                        }
                    }
                    else if (cantidadzoom.y + Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.y < maxzoom * proporcionzoom.y)
                    {
                        cantidadzoom.y += Input.GetAxis("Mouse ScrollWheel") * velocidadzoom.y;
                    }
                    else
                    {
                        cantidadzoom.y = maxzoom * proporcionzoom.y;
                    }
                }
            }
        }

        public void updateZoom(Transform camera, bool agachado, float time)
        {
            // Offsets are added onto newCameraPosition rather than replacing it.
            newCameraPosition.y += cantidadzoom.y;
            if (agachado)
            {
                newCameraPosition.y += cantidadagachamiento.y;
            }
            // The bob lasts while jumpTiempo counts from 0 up to jumpDuracion; after that it goes
            // back to -1 and stops.
            if (jumpTiempo >= 0f && jumpTiempo < jumpDuracion)
            {
                newCameraPosition.y += jumpBob;
                jumpTiempo += time;
            }
            else
            {
                jumpTiempo = -1;
            }
            // Holding Fire3 selects the look-back view, where the z offset is subtracted instead
            // of added.
            if (Input.GetButton("Fire3"))
            {
                mirandoatras = true;
                newCameraPosition.z -= cantidadzoom.z;
                if (agachado)
                {
                    newCameraPosition.z += cantidadagachamiento.z;
                }
                // On the first look-back frame the position snaps instead of smoothing from the
                // front-view position, and rot asks LookRotation for the 180-degree turn.
                if (firstback)
                {
                    camera.localPosition = newCameraPosition;
                    previousCameraPosition = camera.localPosition;
                    firstback = false;
                    rot = true;
                    // Pitch limits shrink as zoom grows: the divisor is 1 + (z / -6) * 5, so z 0
                    // keeps ±90, z -4 gives about ±20.8 and z -6 gives ±15.
                    MaximumX = MaximumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                    MinimumX = MinimumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                }
                else
                {
                    // Between switches the camera eases toward the target with SmoothDamp, which
                    // keeps its velocity in refvelocity across calls.
                    camera.localPosition = Vector3.SmoothDamp(previousCameraPosition, newCameraPosition, ref refvelocity, smoothzoom);
                    previousCameraPosition = camera.localPosition;
                    MaximumX = MaximumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                    MinimumX = MinimumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                }
            }
            else
            {
                mirandoatras = false;
                newCameraPosition.z += cantidadzoom.z;
                if (agachado)
                {
                    newCameraPosition.z += cantidadagachamiento.z;
                }
                // On the first frame back in front view the position snaps and the turn back is
                // requested, mirroring the look-back switch.
                if (!firstback)
                {
                    camera.localPosition = newCameraPosition;
                    previousCameraPosition = camera.localPosition;
                    firstback = true;
                    rot = true;
                    MaximumX = MaximumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                    MinimumX = MinimumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                }
                else
                {
                    camera.localPosition = Vector3.SmoothDamp(previousCameraPosition, newCameraPosition, ref refvelocity, smoothzoom);
                    previousCameraPosition = camera.localPosition;
                    MaximumX = MaximumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                    MinimumX = MinimumXorig / (1f + (cantidadzoom.z / maxzoom) * -(maxzoom + 1));
                }
            }
        }

        public void LookRotation(Transform character, Transform camera, Animator anim, float crouchatt)
        {
            // Mouse X yaws the character target and Mouse Y pitches the camera target; the pitch
            // is negated so moving the mouse up looks up.
            float yRot = CrossPlatformInputManager.GetAxis("Mouse X") * XSensitivity;
            float xRot = CrossPlatformInputManager.GetAxis("Mouse Y") * YSensitivity;
            m_CharacterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            m_CameraTargetRot *= Quaternion.Euler(-xRot, 0f, 0f);

            // On a switch frame the target gets a 180-degree yaw and is applied at once, with no
            // clamping, no layer weights and no smoothing.
            if (rot)
            {
                m_CameraTargetRot *= Quaternion.Euler(m_CameraTargetRot.eulerAngles.x * 2, 180f, 0f);
                camera.localRotation = m_CameraTargetRot;
                rot = false;
            }
            else
            {
                if (clampVerticalRotation)
                {
                    m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);
                }
                // Angles above 180 are upward pitch stored as 360 minus the angle, so rotx 315
                // with MinimumX -90 weights the upper-body layer 0.5. Downward pitch weights the
                // lower-body layer, scaled down by crouchatt: rotx 45, MaximumX 90 and crouchatt 1
                // give 0.25.
                float rotx = m_CameraTargetRot.eulerAngles.x;
                if (rotx > 180f)
                {
                    anim.SetLayerWeight(layercuerpoarriba, (rotx - 360f) / MinimumX);
                    anim.SetLayerWeight(layercuerpoabajo, 0f);
                }
                else
                {
                    anim.SetLayerWeight(layercuerpoarriba, 0f);
                    anim.SetLayerWeight(layercuerpoabajo, (rotx / MaximumX) / (1f + crouchatt));
                }
                if (smooth)
                {
                    // Slerp moves a fraction smoothTime * deltaTime of the way each frame, so the
                    // view eases toward the target rather than tracking the mouse exactly.
                    character.localRotation = Quaternion.Slerp(character.localRotation, m_CharacterTargetRot, smoothTime * Time.deltaTime);
                    camera.localRotation = Quaternion.Slerp(camera.localRotation, m_CameraTargetRot, smoothTime * Time.deltaTime);
                }
                else
                {
                    character.localRotation = m_CharacterTargetRot;
                    camera.localRotation = m_CameraTargetRot;
                }
            }
        }

        /// <summary>
        /// Rebuilds the camera rotation from its pitch alone, keeping yaw at 0 (or 180 in
        /// look-back) and dropping any roll.
        /// </summary>
        Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            float xRot = q.eulerAngles.x;
            float yRot = 0f;

            // eulerAngles.x lies in 0 to 360, so a pitch between MaximumX and 180 clamps to
            // MaximumX, and one from 180 up to 360 + MinimumX clamps to that value; with limits of
            // ±15, 300 becomes 345.
            if (xRot > MaximumX)
            {
                if (xRot < 180f)
                {
                    xRot = MaximumX;
                }
                else if (xRot >= 180f && xRot < 360f + MinimumX)
                {
                    xRot = 360f + MinimumX;
                }
            }

            if (mirandoatras)
            {
                yRot = 180f;
            }

            q = Quaternion.Euler(xRot, yRot, 0f);

            return q;
        }
    }
}
