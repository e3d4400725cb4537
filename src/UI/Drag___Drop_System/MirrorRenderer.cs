namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// Sits on a mirror piece beside its ObjectUIExtension and hands the piece's pick-up, position
    /// and drop to its MirrorSystem.
    /// </summary>
    public class MirrorRenderer : SystemRendererHandler
    {
        public MirrorSystem MirrorSystem;

        public override void OnPickUp()
        {
            base.OnPickUp();
            MirrorSystem.OnPickUp?.Invoke();
        }

        public override void OnDrag()
        {
            base.OnDrag();
            MirrorSystem.UpdatePosition?.Invoke(GetActuallyPosition());
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            MirrorSystem.UpdatePosition?.Invoke(GetActuallyPosition());
            MirrorSystem.OnDropDown?.Invoke();
        }
    }
}
