/*
 * Reply to a shop stamina recovery: a ResponseBase carrying the resulting ResourceInfo, with JSON
 * output for ToString.
 */
using UnityEngine;

namespace net
{
    [System.Serializable]
    public class ResponseShopRecoverStamina : drop.ResponseBase
    {
        public ResourceInfo resource;

        public ResponseShopRecoverStamina()
        {
        }

        public ResponseShopRecoverStamina(ResourceInfo resource)
        {
            this.resource = resource;
        }

        public override string ToString()
        {
            // ToString returns JsonUtility's JSON form of this reply rather than the type name.
            return JsonUtility.ToJson(this);
        }
    }
}
