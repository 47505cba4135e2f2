/*
 * Registers a GameMain init action at runtime load; if plObjectsDIC holds an object under
 * PL_CAMBOUND_NAME, the camera controller's area is set from its BoxCollider2D bounds as min x,
 * min y, width and height.
 */
using UnityEngine;

public class CamBound {

    [RuntimeInitializeOnLoadMethodAttribute]
    static void Initialize() {
        GameMain.initActions.Add(InitImpl);
    }
    
    static void InitImpl() {
        var plCambound  = null as GameObject;
        if(GameMain.instance.plObjectsDIC.TryGetValue(PL_CAMBOUND_NAME, out plCambound)) {
            var camBound    = plCambound.GetComponent<BoxCollider2D>();
            GameMain.instance.camCtrl.area.Set( camBound.bounds.min.x, camBound.bounds.min.y, 
                                                camBound.bounds.size.x, camBound.bounds.size.y);
        }
    }
    
    public const string PL_CAMBOUND_NAME    = "PL_CamBound";

}
