using UnityEngine;

[ExecuteInEditMode]
public class ColliderVisualizer : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        // Draws only for a BoxCollider. The gizmo matrix below folds in its center, rotation and
        // lossy scale, so a unit cube at the origin traces the box edges.
        BoxCollider col = GetComponent<BoxCollider>();
        if (col == null) return;

        // Встановлюємо колір для лінії
        Gizmos.color = new Color32(194, 162, 128, 255); // Колір лінії

        // Виправляємо матрицю для правильного позиціонування та обертання
        Gizmos.matrix = Matrix4x4.TRS(
            col.transform.position + col.transform.rotation * Vector3.Scale(col.center, col.transform.lossyScale),  // Враховуємо центр колайдера
            col.transform.rotation,                                                   // Враховуємо обертання колайдера
            Vector3.Scale(col.size, col.transform.lossyScale)                          // Враховуємо масштаб колайдера
        );

        // Малюємо лінії по краях BoxCollider
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one); // Визначаємо вручну розміри 3D кубіка

        // Скидаємо матрицю для інших об'єктів
        Gizmos.matrix = Matrix4x4.identity;
    }
}
