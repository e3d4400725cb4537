namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// Sits on a laser piece beside its ObjectUIExtension and hands the piece's pick-up, position
    /// and drop to its LaserSystem.
    /// </summary>
    public class LaserRenderer : SystemRendererHandler
    {
        public LaserSystem LaserSystem;

        public override void OnPickUp()
        {
            base.OnPickUp();
            LaserSystem.OnPickUp?.Invoke();
        }

        public override void OnDrag()
        {
            base.OnDrag();
            LaserSystem.UpdatePosition?.Invoke(GetActuallyPosition());
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            LaserSystem.UpdatePosition?.Invoke(GetActuallyPosition());
            LaserSystem.OnDropDown?.Invoke();
        }
    }
}
