using DG.Tweening;
using UnityEngine;

/// <summary>
/// The flying gun of the Game scene. GameController fills its tuning from the Guns asset, shoots it
/// through rb and is told of everything it touches. The two screen-wrap copies are the same prefab
/// made into plain visuals by MakeAsCopy.
/// </summary>
public class Gun : MonoBehaviour
{
    public Rigidbody rb;
    /// <summary>
    /// A shot pushes the gun from gunPoint_2 (the muzzle) towards gunPoint_1 (behind it along the
    /// barrel); shells leave from gunPoint_1.
    /// </summary>
    public Transform gunPoint_1;
    public Transform gunPoint_2;
    /// <summary>
    /// Given to rb when the gun starts; ShowRBCentr sets both in the editor.
    /// </summary>
    public Vector3 centerOfMass;

    [HideInInspector] public int bulletsMax;
    [HideInInspector] public float shootForce;
    [HideInInspector] public Vector2 shotProps;
    [HideInInspector] public float shootSpeed;
    [HideInInspector] public ImpactFeedback taptic;
    /// <summary>
    /// The shared material of the gun's renderers, so the copies take the same tint.
    /// </summary>
    [HideInInspector] public Material material;

    [SerializeField] private Transform model;
    [SerializeField] private Collider[] colliders;
    [SerializeField] private Vector3 recoilPunch = new Vector3(-0.25f, 0f, 0f);
    [SerializeField] private Color emptyColor = new Color(1f, 0.35f, 0.35f, 1f);
    [SerializeField] private float flyAwayHeight = 30f;
    [SerializeField] private float flyAwayTime = 1.5f;

    private Vector3 modelPos;
    private Color normalColor;
    private bool isCopy;
    private bool empty;

    private void Awake()
    {
        modelPos = model.localPosition;
    }

    private void Start()
    {
        rb.centerOfMass = centerOfMass;
    }

    private void OnDestroy()
    {
        // The material is the Guns asset's own, so the empty tint must not outlive the level.
        ResetColors();
    }

    /// <summary>
    /// Copies and a finished gun pick nothing up and hit nothing.
    /// </summary>
    public void MakeAsCopy()
    {
        isCopy = true;
        rb.isKinematic = true;
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }
    }

    /// <summary>
    /// Undoes MakeAsCopy after a revive. The body stays as kinematic as GameController left it: the
    /// gun waits for the next tap.
    /// </summary>
    public void MakeAsNormal()
    {
        isCopy = false;
        transform.DOKill();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }

    public void Shoot()
    {
        // The model kicks back along its barrel; the body's own recoil is GameController's force.
        model.DOKill();
        model.localPosition = modelPos;
        model.DOPunchPosition(recoilPunch, 0.2f, 5);
    }

    /// <summary>
    /// The click of an empty gun: it turns red until ammo is picked up.
    /// </summary>
    public void ZeroShot()
    {
        if (!empty)
        {
            normalColor = material.color;
            empty = true;
        }
        material.color = emptyColor;
    }

    public void ResetColors()
    {
        if (!empty)
        {
            return;
        }
        empty = false;
        material.color = normalColor;
    }

    /// <summary>
    /// After the exit the gun rises out of view; GameController has already made it a copy, so
    /// the tween alone moves it.
    /// </summary>
    public void FlyAway()
    {
        transform.DOKill();
        transform.DOMove(transform.position + Vector3.up * flyAwayHeight, flyAwayTime).SetEase(Ease.InBack);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isCopy)
        {
            return;
        }
        GameController gc = GameController.instance;
        // The level's exit is the only tagged trigger; everything else is a pooled level object.
        if (other.CompareTag("Finish"))
        {
            gc.NextLvl();
            return;
        }
        ObjectController obj = other.GetComponent<ObjectController>();
        if (obj == null)
        {
            return;
        }
        switch (obj.objType)
        {
            case ObjectController.ObjectType.Coin:
                gc.PickCoin(obj.gameObject);
                break;
            case ObjectController.ObjectType.Bullet:
                gc.AddBullets(obj.gameObject);
                break;
            case ObjectController.ObjectType.Star:
                gc.PickStar(obj.gameObject);
                break;
            case ObjectController.ObjectType.Jumper:
                gc.PickJump(obj.gameObject);
                break;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isCopy)
        {
            return;
        }
        GameController.instance.MakeContact();
    }
}
