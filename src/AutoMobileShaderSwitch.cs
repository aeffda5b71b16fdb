/*
 * Swaps shaders on character materials for the replacement pair chosen by index. It walks every
 * renderer under each CharacterObject in the scene, skips objects tagged "Player", and replaces
 * each material whose shader name equals the original's name with a copy that uses the replacement
 * shader. Copies are cached per character, so one source material shared by several renderers of
 * the same character maps to a single copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoMobileShaderSwitch : MonoBehaviour
{
	[System.Serializable]
	public class ReplacementDefinition
	{
		public Shader original;
		public Shader replacement;
	}
	[System.Serializable]
	public class ReplacementList
	{
		public ReplacementDefinition[] items=new ReplacementDefinition[0];
	}
	[SerializeField]
	private ReplacementList replacements;
	public int replacementsCount{
		get{
			return replacements.items.Length;
		}
	}
	public void Replacement(int index){
		ReplacementDefinition item=replacements.items[index];
		CharacterObject[] charas = FindObjectsOfType<CharacterObject>();
		foreach (var chara in charas) {
			Renderer[] list_r = chara.gameObject.GetComponentsInChildren<Renderer>();
			List<Material> list_m=new List<Material>();
			List<Material> list_m_new=new List<Material>();

			foreach (var item3 in list_r) {
				if (item3.gameObject.tag == "Player") {
					continue;
				}
				Material[] sharedMaterials=null;
				for (int i = 0; i < item3.sharedMaterials.Length; i++) {
					Material mtrl = item3.sharedMaterials[i];
					if (mtrl == null) {
						continue;
					}
					// Shaders are matched by name, not by reference.
					if (mtrl.shader.name == item.original.name) {
						if (sharedMaterials == null) {
							// The renderer's materials array is fetched once, on the first match,
							// then edited in place and assigned back below; renderers without a
							// match are left untouched.
							sharedMaterials = item3.materials;
						}
						
						if(!list_m.Contains(mtrl)){
							list_m.Add(mtrl);
							Material m = Instantiate<Material>(mtrl);
							m.name = "new material";
							m.shader = item.replacement;
							list_m_new.Add (m);
						}
						// list_m and list_m_new are parallel lists, so the index of the source
						// material also locates its copy.
						sharedMaterials [i] = list_m_new [list_m.IndexOf (mtrl)];
					}
				}

				if (sharedMaterials != null) {
					item3.materials = sharedMaterials;
				}
			}
		}
	}
}
