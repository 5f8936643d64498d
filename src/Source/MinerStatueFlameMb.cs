/*
 * Tints a statue's flame red while the statue is active and restores the prefab's own colours when
 * it is not. Start finds the flame renderer by a fixed child path and records the material's
 * original colour and emission. It then applies the starting state. Update polls the statue every
 * frame and reapplies colours only when the active state changes. Until Initialize sets the
 * statue, the flame counts as not burning.
 */
using Mafi;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Buildings.Statues;
using Mafi.Unity;
using UnityEngine;

namespace MinerStatueMOD;
public class MinerStatueFlameMb : MonoBehaviour {
  private static readonly int COLOR_ID = Shader.PropertyToID("_Color");

  private static readonly int EMISSION_ID = Shader.PropertyToID("_EmissionColor");

  private Statue m_statue;

  private bool m_isBurning;

  private Material m_material;

  private bool m_hasColor;

  private Color m_originalColor;

  private bool m_hasEmission;

  private Color m_originalEmission;

  public void Initialize(Statue statue) {
    m_statue = statue;
  }

  private void Start() {
    Transform flame = transform.Find("Miner_Statue/Miner.fbx/RootNode/Flame1/Flame1_Flame1_0");
    if (flame == null) {
      Log.Warning("[MinerStatueMOD] Flame transform not found in statue prefab");
      return;
    }
    Renderer flameRenderer = flame.GetComponent<Renderer>();
    if (flameRenderer == null) {
      Log.Warning("[MinerStatueMOD] No Renderer found on Flame object");
      return;
    }
    // Renderer.material gives this renderer its own material instance, so tinting one statue
    // leaves other statues using the same prefab unchanged.
    m_material = flameRenderer.material;
    m_hasColor = m_material.HasProperty(COLOR_ID);

    if (m_hasColor) {
      m_originalColor = m_material.GetColor(COLOR_ID);
    }

    m_hasEmission = m_material.HasProperty(EMISSION_ID);

    if (m_hasEmission) {
      m_originalEmission = m_material.GetColor(EMISSION_ID);
    }
    m_isBurning = IsBurning();
    ApplyColor();
  }

  private void Update() {
    bool isBurning = IsBurning();
    if (isBurning != m_isBurning) {
      m_isBurning = isBurning;
      ApplyColor();
    }
  }

  private bool IsBurning() {
    if (m_statue != null && !m_statue.IsDestroyed) {
      return m_statue.IsActive;
    }
    return false;
  }

  private void ApplyColor() {
    // Stays null when the flame or its renderer was not found, so colour changes are skipped for
    // the component's whole life.
    if (m_material == null) {
      return;
    }
    if (m_isBurning) {
      if (m_hasEmission) {
        m_material.SetColor(EMISSION_ID, new Color(1f, 0.1f, 0.1f, 1f));
      }

      if (m_hasColor) {
        // Keeps the original alpha so the flame's transparency does not change; only the RGB
        // channels are tinted.
        m_material.SetColor(COLOR_ID, new Color(1f, 0.15f, 0.15f, m_originalColor.a));
      }
    }

    else {
      if (m_hasEmission) {
        m_material.SetColor(EMISSION_ID, m_originalEmission);
      }
      if (m_hasColor) {
        m_material.SetColor(COLOR_ID, m_originalColor);
      }
    }
  }
}
