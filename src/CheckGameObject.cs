/*
 * Pairs a GameObject with a 2D position and gives the straight-line distance from that position to
 * a point.
 */
using UnityEngine;


//オブジェクトの距離を測るクラス
//最近隣探索と呼ばれている
public class CheckGameObject {
    public GameObject gameObject; //箱
    public Vector2 pos; //座標
    public CheckGameObject(GameObject _gameObject,Vector2 _pos)
    {
        gameObject = _gameObject;
        pos = _pos; 
    }
    
    //指定座標との距離
    public float dist(Vector2 target)
    {
        return (target - pos).magnitude;
    }
};
