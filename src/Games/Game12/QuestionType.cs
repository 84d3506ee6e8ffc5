/*
 * What the balance must show: tipped to the left, tipped to the right, or level.
 */
namespace Games.Game12 {
    public enum QuestionType {
        ANGLE_LEFT,
        ANGLE_RIGHT,
        EQUILIBRIUM
    }
}
