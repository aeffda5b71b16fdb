/*
 * Destroys its own GameObject _deadTime seconds after Start, one second by default.
 */
using UnityEngine;

//
// 指定の時間で自分自身を削除するます.
//
public class DelayDead : MonoBehaviour
{
    //
    // 自分自身を削除するまでの時間.
    //
    [SerializeField]
    float _deadTime = 1.0f;

    //
    // この関数は最初のフレームの更新前に呼び出されます
    //
    void Start()
    {
        GameObject.Destroy(gameObject, _deadTime);
    }
}
