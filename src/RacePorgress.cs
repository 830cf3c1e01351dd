using UnityEngine;

public class RacePorgress : MonoBehaviour
{
    [SerializeField]
    Transform mine;
    [SerializeField]
    Transform other1;
    [SerializeField]
    Transform other2;
    [SerializeField]
    UILabel rank;
    [SerializeField]
    UISprite bg;

    float x;
    float width;
    float origin;

    void Awake()
    {
        origin = bg.transform.localPosition.y;
        width = bg.width;
        x = bg.transform.localPosition.x;

        // The bar values are read first because SetPos uses them. It starts with every marker at
        // the start and rank 3.
        SetPos(0, 0, 0, 3);
    }

    /// <summary>
    /// Distances are scaled by raceLength and clamped to 0..1. A marker runs from -origin to width
    /// - origin along x. For example, with length 1000, distance 250, width 400 and origin 50, the
    /// marker sits at x = 50.
    /// </summary>
    public void SetPos(float mine, float z1, float z2, int rank)
    {
        float val = mine / Record.Instance.raceLength;
        val = Mathf.Clamp01(val);
        this.mine.transform.localPosition = new Vector3(val * width - origin, 0, 0);

        val = z1 / Record.Instance.raceLength;
        val = Mathf.Clamp01(val);
        other1.transform.localPosition = new Vector3(val * width - origin, 0, 0);

        val = z2 / Record.Instance.raceLength;
        val = Mathf.Clamp01(val);
        other2.transform.localPosition = new Vector3(val * width - origin, 0, 0);

        this.rank.text = rank.ToString();
    }

}
