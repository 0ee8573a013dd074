/*
 * Adapts the mob balloon to a mission: the balloon type comes from the mission's state and
 * definition instead of the message type. Opening moves and zooms the grid camera onto the mob and
 * opens the detail only after that tween, and closing restores the saved zoom and removes the mob.
 */
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;
using President.Tweening;

namespace President.ViewModels
{
  public class MobMissionMessageViewModel : MobMessageViewModel
  {
    private MobMissionMessageModel m_model;
    private Mob m_mob;

    /// <summary>
    /// Zoom level saved when the balloon opens and restored in OnClose.
    /// </summary>
    private float m_zoom;
    private bool m_cleared;
    /// <summary>
    /// Blocks further taps from the first tap until OnClose, covering the 0.5-second camera move.
    /// </summary>
    private bool m_opening;

    public MobMissionMessageViewModel(MobMissionMessageModel model, Mob mob) : base(model, mob)
    {
      m_model = model;
      m_mob = mob;
      // Captured once at construction, so later mission progress does not change the balloon.
      m_cleared = (model.mission.isReadyForFinish);
    }

    public MobMissionMessageModel missionMessage
    {
      get { return m_model; }
    }

    /// <summary>
    /// Order sets priority: cleared, then deadline, then travel, hunt, negative, and positive
    /// otherwise. Example: a cleared mission that has a deadline returns CLEAR, not LIMITED.
    /// </summary>
    protected override BalloonType balloonType
    {
      get {
        if (m_cleared) {
          return BalloonType.CLEAR;
        } else if (m_model.mission.hasDeadLine) {
          return BalloonType.LIMITED;
        } else if (m_model.mission.def.balloonType == FeelingType.TRAVEL) {
          return BalloonType.TRAVEL;
        } else if (m_model.mission.def.balloonType == FeelingType.HUNT || m_model.mission.def.balloonType == FeelingType.CHESHIRE_HUNT) {
          return BalloonType.HUNT;
        } else if (m_model.mission.def.balloonType == FeelingType.NEGATIVE) {
          return BalloonType.MISSION_NEGATIVE;
        } else {
          return BalloonType.MISSION_POSITIVE;
        }
      }
      
    }
    
    public override bool isCheshireHunt
    {
        get { return m_model.mission.def.mob.isCheshireHuntMob;}
    }
    
    public override void OnBalloon()
    {
      if (!(bool)GridFacade.Instance.features[FeatureType.COLLECT_MOB]) {
        return;
      }
      if (m_opening) {
        return;
      }
      m_opening = true;
      MobController.I.Emit(m_mob.GetComponent<Mob>(), MobController.MobEvent.Type.OPEN_BALLOON);

      var gridCamera = GridCamera.Instance;

      m_zoom = gridCamera.zoomValue;
      var dest = m_mob.charactor.transform.position;
      gridCamera.MoveTo(dest, 0.5f, Methods.linear);
      gridCamera.ZoomTo(gridCamera.PinchMin, 0.5f, Methods.linear);
      // The delay matches the 0.5-second tweens, so the panel opens once the camera arrives.
      m_mob.InvokeAfterSeconds(0.5f, OpenDetail);
    }

    public override void OnClose()
    {
      // Read before base.OnClose clears m_showDetail; the mob is removed only when a detail was
      // actually open.
      bool isClose = false;
      if (m_showDetail) {
        GridCamera gridCamera = GridCamera.Instance;
        gridCamera.ZoomTo(m_zoom, 0.5f, Methods.linear);
        isClose = true;
      }
      base.OnClose();
      m_opening = false;
      if (isClose) {
        MobController.Instance.RemoveMob(m_mob);
      }
    }
  }
}
