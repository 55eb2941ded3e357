/*
 * Switches lighting and shaders to match the quality level. Low turns off the directional light
 * and gives the road, cap, legs, rocket and board materials unlit shaders, while Med and High turn
 * the light on and use the lit mobile shaders. The current level is applied in Start and again
 * whenever QualityManager raises its change event.
 */
using UnityEngine;

public class QualitySetter : MonoBehaviour
{
    public Shader mobileDiffuseDoubleUVShader;
    public Shader unlitDoubleUVShader;
    public Shader vertexLitShader;
    public Shader unlitShader;

    public Material capMainMat;
    public Material capLegsMat;
    public Material rocketMat;
    public Material boardMat;
    public Material[] roadMats;
    public Light directionalLight;

    private void Awake()
    {
        // Overwrites any inspector value for these two shaders with the ones found by name.
        vertexLitShader = Shader.Find("Mobile/VertexLit (Only Directional Lights)");
        unlitShader = Shader.Find("Unlit/Texture");
    }

    private void Start()
    {
        SetForQuality();
        // Subscribed after the first apply; OnDestroy removes the handler so the static event
        // keeps no reference to a destroyed object.
        QualityManager.QualityChangedEvent += SetForQuality;
    }

    private void OnDestroy()
    {
        QualityManager.QualityChangedEvent -= SetForQuality;
    }

    /// <summary>
    /// Setting shader on these shared materials changes every renderer that uses them; a level
    /// outside the three cases changes nothing.
    /// </summary>
    private void SetForQuality()
    {
        switch (QualityManager.currentLevel)
        {
            case QualityManager.Level.Low:
                directionalLight.enabled = false;
                for (int i = 0; i < roadMats.Length; i++)
                {
                    roadMats[i].shader = unlitDoubleUVShader;
                }
                capMainMat.shader = unlitShader;
                capLegsMat.shader = unlitShader;
                rocketMat.shader = unlitShader;
                boardMat.shader = unlitShader;
                break;
            case QualityManager.Level.Med:
            case QualityManager.Level.High:
                directionalLight.enabled = true;
                for (int i = 0; i < roadMats.Length; i++)
                {
                    roadMats[i].shader = mobileDiffuseDoubleUVShader;
                }
                capMainMat.shader = vertexLitShader;
                capLegsMat.shader = vertexLitShader;
                rocketMat.shader = vertexLitShader;
                boardMat.shader = vertexLitShader;
                break;
        }
    }
}
