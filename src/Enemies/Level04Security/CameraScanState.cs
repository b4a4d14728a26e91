using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level04Security
{
    /// <summary>
    /// The camera pans back and forth about its initial rotation until the player comes into view.
    /// </summary>
    public class CameraScanState : State<Camera>
    {
        private static CameraScanState _instance;

        private CameraScanState()
        {
            if (_instance == null)
                _instance = this;
            else
                throw new Exception("Singleton already created.");
        }

        public static CameraScanState Instance
        {
            get
            {
                if (_instance == null)
                    new CameraScanState();
                return _instance;
            }
        }

        public override string Name
        {
            get { return "Camera Scan State"; }
        }

        public override void Enter(Camera enemy)
        {
            enemy.TextureFileName = "Textures/Enemies/04-Security1/camera";
            enemy.IsAlerted = false;
        }

        public override void Execute(Camera enemy)
        {
            if (enemy.GorkIsInView)
            {
                enemy.StateMachine.ChangeState(CameraAlertState.Instance);
            }
            else
            {
                // When the rotation is within a small tolerance in radians of the pan end, the end
                // is mirrored to the other side of the initial rotation. The angle between them is
                // taken the short way round, so a pan end across the half turn is still met.
                if (System.Math.Abs(Math.Math.AngleBetweenAngles(enemy.Rotation, enemy.EndOfCameraPan)) < 0.0245436926061703f)
                    enemy.EndOfCameraPan =
                        MathHelper.WrapAngle(enemy.EndOfCameraPan +
                                             Math.Math.AngleBetweenAngles(enemy.EndOfCameraPan, enemy.InitialRotation)*2f);
            }
        }

        public override void Exit(Camera enemy)
        {
        }

        public override bool OnMessage(Camera enemy, Telegram msg)
        {
            return false;
        }
    }
}
