namespace BlockBlast {
    /// <summary>
    /// BlockBlast's answers to the shared panels; ProjectSelector adds it for a BlockBlast project.
    /// </summary>
    public class BloackBlastOverRideEvents : OverRideEvents {
        public override bool CanOpenPauseMenu() {
            return !GameHandler.instance.IsMoveRunning;
        }

        public override string GetGameSceneName() {
            return "GameBlockBlast";
        }

        public override void OnMoreMoves(int amount) {
            GameHandler.instance.OnMoreMoves(amount);
        }

        public override void OnDidntGetMoreMoves() {
            GameHandler.instance.EndLevel(false, 0);
        }
    }
}
