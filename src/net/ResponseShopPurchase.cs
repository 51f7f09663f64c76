/*
 * Reply to a shop purchase: a ResponseBase that carries the resulting ResourceInfo and can print
 * itself as JSON.
 */
using UnityEngine;

namespace net
{
    [System.Serializable]
    public class ResponseShopPurchase : drop.ResponseBase
    {
        public ResourceInfo resource;

        public ResponseShopPurchase()
        {
        }

        public ResponseShopPurchase(ResourceInfo resource)
        {
            this.resource = resource;
        }

        public override string ToString()
        {
            // Unity's JsonUtility writes the serializable public fields, including resource, as
            // JSON text.
            return JsonUtility.ToJson(this);
        }
    }
}
