/*
 * Places an arrow between two tree nodes. The arrow is positioned a fixed distance short of the
 * target node, rotated to point from source to target, and its body is sized to the gap between
 * them. It is then parented to the source node. It turns red when the source will block other
 * paths, and SetBlocked fades it to 0.6 alpha.
 */
using UnityEngine;

public class TreeViewArrow : MonoBehaviour {

    [SerializeField] private UISprite arrowBody;
    [SerializeField] private UISprite arrowHead;

    public void UpdateConnection(TreeViewObject _from, TreeViewObject _to) {
        transform.parent = _from.transform.parent;
        transform.localScale = Vector3.one;
        float ratio = DeviceSizeDetector.IsDeviceLarge ? 65 : 85;
        // The arrow is backed off from the target along the connecting line by 65 units on large
        // devices and 85 units otherwise.
        transform.localPosition = _to.transform.localPosition - (_to.transform.localPosition - _from.transform.localPosition).normalized * ratio;
        _to.SetIncomingArrow(this);
        Vector2 up = new Vector2(0, 1);
        bool goingRight = false;
        // Vector2.Angle is unsigned, so an arrow going right is measured against down and shifted
        // by -180. Pointing right gives -90 and pointing left gives +90.
        if(_to.transform.localPosition.x > _from.transform.localPosition.x){
            goingRight = true;
            up.y = -1;
        }
        float angle = Vector2.Angle(_to.transform.localPosition - _from.transform.localPosition, up);
        if(goingRight)
            angle -= 180;
        transform.localRotation = Quaternion.Euler(0, 0, angle);
        // The body length is the distance between the nodes minus 155, and its height is 50. For
        // example, nodes 300 apart give a body of 145.
        arrowBody.SetDimensions((int)((_to.transform.localPosition - _from.transform.localPosition).magnitude) - 155, 50);
        // Position and rotation were worked out in the nodes' shared parent space before the arrow
        // is moved under the source node.
        transform.parent = _from.transform;

        if(_from.WillBlockOtherPaths()){
            arrowBody.color = Color.red;
            arrowHead.color = Color.red;
        }
    }

    public void SetBlocked() {
        arrowBody.color = new Color(arrowBody.color.r, arrowBody.color.g , arrowBody.color.b, 0.6f);
        arrowHead.color = new Color(arrowHead.color.r, arrowHead.color.g , arrowHead.color.b, 0.6f);
    }
}
