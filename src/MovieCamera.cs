/*
 * Renders the CriManaPlayer movie material into one of up to two render textures each camera
 * frame, then assigns a buffer to the _MainTex of every output material that already holds a
 * texture there. Start caches the Camera and CriManaPlayer components, and CheckResources must
 * pass before OnRenderImage does any work. m_RenderingNo is the state that is shared between
 * frames.
 */
using UnityEngine;

[RequireComponent(typeof(CriManaPlayer))]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
class MovieCamera : MyPostEffectsBase {
  // 描画結果の送付先
  // しばらくの間は１台分管理して１個のみ処理を行い、
  // フレームに応じて受付番号を変更し交互にレンダリングを行う方式を採る
  public Material[] m_OutputMaterial;
  public RenderTexture[] m_RenderTexture = new RenderTexture[2];
  private Camera m_Camera;
  private CriManaPlayer m_CriManaPlayer;
  /// <summary>
  /// Index of the render texture written next; it alternates between 0 and 1 only when
  /// m_RenderTexture[1] is set, otherwise it stays 0.
  /// </summary>
  private int m_RenderingNo;

  protected override void Start() {
    m_Camera = GetComponent<Camera>();
    m_CriManaPlayer = GetComponent<CriManaPlayer>();
    m_RenderingNo = 0;
  }

  public override bool CheckResources() {
    if (m_Camera == null) {
      return false;
    }
    if (m_CriManaPlayer == null) {
      return false;
    }
    if (m_CriManaPlayer.movieMaterial == null) {
      return false;
    }
    if (m_RenderTexture[0] == null) {
      return false;
    }
    if (m_OutputMaterial == null) {
      return false;
    }
    if (m_OutputMaterial.Length == 0) {
      return false;
    }
    return true;
  }

  void OnRenderImage(RenderTexture source, RenderTexture destination) {
    if (!CheckResources()) {
      return;
    }

    var renderBuffer = m_RenderTexture[m_RenderingNo];

    // The temporary texture matches the target's size and format with no depth buffer, and it is
    // released right after the copy.
    var tempBuffer = RenderTexture.GetTemporary(renderBuffer.width, renderBuffer.height, 0, renderBuffer.format);

    // 動画レンダリング
    Graphics.Blit(null, tempBuffer, m_CriManaPlayer.movieMaterial);

    // レンダーテクスチャに結果を格納
    Graphics.Blit(tempBuffer, renderBuffer);

    RenderTexture.ReleaseTemporary(tempBuffer);

    // The index flips after writing, so with two buffers the materials get the one filled last
    // frame: this frame writes buffer 0 and assigns buffer 1. With a single buffer, they get
    // buffer 0, which was just written.
    if (m_RenderTexture[1] != null) {
      // buffer交換
      m_RenderingNo = (m_RenderingNo == 1) ? 0 : 1;
    }
    // 再生結果をレンダリング
    string name = "_MainTex";
    for (int no = 0; no < m_OutputMaterial.Length; no++) {
      if (m_OutputMaterial[no] == null) {
        continue;
      }

      var tex = m_OutputMaterial[no].GetTexture(name);
      if (tex == null) {
        // レンダリング先のシェーダでテクスチャ持っていない
        continue;
      }

      m_OutputMaterial[no].SetTexture(name, m_RenderTexture[m_RenderingNo]);
    }
  }
}
