using UnityEngine;

/// <summary>
/// Added by SkidmarksMSK to each WheelCollider's object. While the wheel is grounded and slips past
/// slipThreshold, each physics step adds a mark joined to the previous one; otherwise the strip
/// ends.
/// </summary>
public class WheelSkidmarks : MonoBehaviour
{
    public float slipThreshold = 0.5f;

    private WheelCollider wheel;
    private SkidmarksMSK skidmarks;
    private int lastIndex = -1;

    void Awake()
    {
        wheel = GetComponent<WheelCollider>();
    }

    void Start()
    {
        skidmarks = FindObjectOfType<SkidmarksMSK>();
    }

    void FixedUpdate()
    {
        WheelHit hit;
        if (skidmarks && wheel && wheel.GetGroundHit(out hit))
        {
            float slip = Mathf.Max(Mathf.Abs(hit.forwardSlip), Mathf.Abs(hit.sidewaysSlip));
            if (slip > slipThreshold)
            {
                // The slip past the threshold is the intensity; AddSkidMark caps it at 1.
                lastIndex = skidmarks.AddSkidMark(hit.point, hit.normal, slip - slipThreshold, lastIndex);
                return;
            }
        }
        lastIndex = -1;
    }
}
