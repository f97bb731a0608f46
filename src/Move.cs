using UnityEngine;

/// <summary>
/// Moves along the line through the world origin at speed units a second: toward it for TOWARD, away
/// from it for AWAY. Every spawn starts TOWARD.
/// </summary>
public class Move : MonoBehaviour {

    public float speed;
    Directions direction;

    void OnEnable() {
        direction = Directions.TOWARD;
    }

    public void SwitchDirection(Directions newDirection, float newSpeed) {
        direction = newDirection;
        speed = newSpeed;
    }

    void Update() {
        transform.position -= transform.position.normalized * ((int)direction * speed * Time.deltaTime);
    }
}
