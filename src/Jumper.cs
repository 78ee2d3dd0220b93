/*
 * Jumper pad that turns around local X every frame, appears with Activate, shrinks away with
 * Diactivate, and briefly flashes its material's _Fade value with Flash.
 */
using DG.Tweening;
using UnityEngine;
public class Jumper : ObjectController  
{
    [SerializeField] private Transform tr;
    [SerializeField] private MeshRenderer mesh;
    [SerializeField] private BoxCollider bc;
    [SerializeField] private float speed=1f;
    private Material mat;
    private Vector3 newRotationVec = Vector3.zero;
    private void Start()
    {
        // Reading .material gives this renderer its own material copy, so Flash fades only this
        // jumper.
        mat = mesh.material;

    }

    public void Activate()
    {
        // Killing tweens first stops a running Diactivate shrink, which would otherwise keep
        // overwriting the scale set here.
        tr.DOKill();
        tr.localScale = new Vector3(1f, -1f, 1f);
        bc.enabled = true;

    }
    public void Diactivate()
    {
        tr.DOKill();
        tr.DOScale(0, 1f);
        bc.enabled = false;
    }
    public void Flash()
    {
        mat.DOKill();
        mat.SetFloat("_Fade", 1);
        mat.DOFloat(0, "_Fade", 0.2f);
    }

    private void Update()
    {
        // Multiplying by Time.timeScale stops the turning while the game runs at time scale zero.
        newRotationVec.x += speed*Time.timeScale;
        tr.localEulerAngles = newRotationVec;
    }
}
