namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// Sits on a star piece beside its ObjectUIExtension and hands the piece's pick-up, position
    /// and drop to its StarSystem.
    /// </summary>
    public class StarRenderer : SystemRendererHandler
    {
        public StarSystem StarSystem;

        public override void OnPickUp()
        {
            base.OnPickUp();
            StarSystem.OnPickUp?.Invoke();
        }

        public override void OnDrag()
        {
            base.OnDrag();
            StarSystem.UpdatePosition?.Invoke(GetActuallyPosition());
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            StarSystem.UpdatePosition?.Invoke(GetActuallyPosition());
            StarSystem.OnDropDown?.Invoke();
        }
    }
}
