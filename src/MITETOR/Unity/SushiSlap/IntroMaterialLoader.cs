/*
 * At Awake, puts the texture at the current skin's enum index on both tentacle materials, so
 * skinTextures must follow the skin enum's order.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap
{
    public class IntroMaterialLoader : MonoBehaviour
    {
        public Material battleTentacleMaterial;
        public Material shopTentacleMaterial;
        public Texture[] skinTextures;

        void Awake()
        {
            var index = (int)GameData.current.currentSkin;
            battleTentacleMaterial.mainTexture = skinTextures[index];
            shopTentacleMaterial.mainTexture = skinTextures[index];
        }
    }
}
