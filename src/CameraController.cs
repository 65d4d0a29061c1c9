/*
 * Drives the camera each physics step: either it eases toward an override transform, or it follows
 * the player target from targetOffset and turns to look at it. The offset's height zooms with
 * playerSpeed within minZoom and maxZoom unless forceMaxZoom pins it or a level end or death tween
 * sets it through UpdateOffsetY. Screen shake is applied separately in Update by jittering the
 * local position.
 */
using UnityEngine;
using NaughtyAttributes;
using MovementEffects;

public class CameraController : MonoBehaviour
{
	[Header("General Configuration")]
	public Vector3 targetOffset = new Vector3(0f, 3.5f, 7f);
    [SerializeField] private float dynamicZoomSpeed = 0.15f;
	[SerializeField] private float minZoom = 30f;
	public float maxZoom = 40f;

    [HideInInspector]public Transform target;
    private Transform followTarget;
    public float followSpeed = 6f;
    private float overrideFollowSpeed = 5f;

    [HideInInspector]
    public float playerSpeed;

    [HideInInspector]
    public float startingFollowSpeed;

    [HideInInspector]
    public bool cameraOverride;

    private Transform overrideTransform;

    private bool levelOverZoom;
    bool forceMaxZoom;

    bool camShakePlay = false;
    float camShakeLength;
    float camShakeStrength;
    float lastCamShakeStrength;

    PlayerController playerC;

    private void Awake()
    {
        startingFollowSpeed = followSpeed;
    }

    public void SetPlayerTarget(Transform fTarget)
    {
        target = fTarget;
        // A fresh unrotated helper is made on each call; SmoothFollow moves it to the target and
        // translates it by the offset to get the camera's goal.
        followTarget = new GameObject().transform;
        followTarget.name = "Camera Target";
    }

    private void Update()
    {
        if(camShakePlay)
        {
            transform.localPosition += Random.insideUnitSphere * camShakeStrength;

            camShakeLength -= Time.deltaTime;
            if(camShakeLength <= 0f)
            {
                lastCamShakeStrength = 0f;
                camShakePlay = false;
            }
        }
    }

    private void FixedUpdate()
	{
        // In FixedUpdate, Time.deltaTime returns the fixed step, so these eases run at a fixed
        // rate.
        if (cameraOverride)
        {
            transform.position = Vector3.Lerp(transform.position, overrideTransform.position, overrideFollowSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, overrideTransform.rotation, overrideFollowSpeed * Time.deltaTime);
        }
        else
        {
            if (target != null)
            {
                SmoothFollow();
                SmoothLookAt();
            }
        }
	}

	void SmoothFollow()
	{
        followTarget.position = target.position;

        if(forceMaxZoom)
        {
            targetOffset.y = maxZoom;
        }
        else if (!levelOverZoom)
        {
            // Eases the height toward height times playerSpeed, then clamps it; with the default
            // height 3.5 the first step is clamped straight up to minZoom 30, and at height 35,
            // playerSpeed 1.2 and a 0.02 step it moves only to about 35.02.
            float yOffset = Mathf.Lerp(targetOffset.y, targetOffset.y * playerSpeed, Time.deltaTime * dynamicZoomSpeed);
            yOffset = Mathf.Clamp(yOffset, minZoom, maxZoom);
            targetOffset.y = yOffset;
        }

        followTarget.Translate(targetOffset, Space.Self);

        transform.position = Vector3.Lerp(transform.position, followTarget.position, followSpeed * Time.deltaTime);
	}

	void SmoothLookAt()
	{
		Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, followSpeed * Time.deltaTime);
	}

    public void CameraShake(float shakeStrength, float shakeLength)
    {
        if (!GlobalManager.instance.useScreenShake)
            return;

        // A weaker shake cannot interrupt a stronger one still playing; an equal or stronger one
        // restarts it with the new length.
        if (camShakePlay && lastCamShakeStrength > shakeStrength)
            return;

        camShakeLength = shakeLength;
        camShakeStrength = shakeStrength;

        lastCamShakeStrength = camShakeStrength;

        camShakePlay = true;
    }

    public void CameraOverride(Transform camTransform, float overrideSpeed)
    {
        cameraOverride = true;
        overrideFollowSpeed = overrideSpeed;

        overrideTransform = camTransform;
    }

    public void LevelCompleteZoom()
    {
        // Stops dynamic zoom so the tween's height is not clamped back; forceMaxZoom, if on, still
        // overwrites it each step.
        levelOverZoom = true;
        LeanTween.value(gameObject, UpdateOffsetY, targetOffset.y, 10f, 2f).setEase(LeanTweenType.easeInQuad);
    }

    public void LevelCompleteZoomOut()
    {
        GetComponent<UIManager>().LevelCompleteUI();
        LeanTween.value(gameObject, UpdateOffsetY, targetOffset.y,  maxZoom, 2f).setEase(LeanTweenType.easeInQuad);
    }

    public void PlayerDeathZoom()
    {
        levelOverZoom = true;

        GetComponent<UIManager>().PlayerDeathUI();
        LeanTween.value(gameObject, UpdateOffsetY, targetOffset.y,  5f, 4f).setEase(LeanTweenType.easeInQuad);
    }

    public void ToggleForceMaxZoom(bool enabling)
    {
        forceMaxZoom = enabling;
    }

    void UpdateOffsetY(float yValue)
    {
        targetOffset = new Vector3(targetOffset.x, yValue, targetOffset.z);
    }
}
