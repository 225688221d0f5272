using System.Collections.Generic;
using OpenCvSharp;
using Tizen.TV.System.EzblendingControl.Helpers;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        #region Functions

        /// <summary>
        /// 단일 기준점을 기준으로 좌측 상단을 이동합니다.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="moveStep"></param>
        /// <returns></returns>
        public bool MoveLeftTop(Direction direction, int moveStep = 1)
        {
            Log.Error(Tag, "Call MoveLeftTop");
            LogAllowedDirectionsInLeftTop();
            MemoryCalcData();

            // 전면 투사형이라면 우하단을 이동합니다.
            if (projection_mode == "front-ceiling")
            {
                // In front-ceiling mode the image is flipped both ways, so the opposite corner is
                // moved and the step is negated to keep the on-screen direction the user pressed.
                primaryToFInfo.RB = MoveToFPoint(primaryToFInfo.RB, direction, -moveStep);
            }
            else
            {
                primaryToFInfo.LT = MoveToFPoint(primaryToFInfo.LT, direction, moveStep);
            }
            // The ToF data is rebuilt from the moved corner before MoveOperate checks it; if that
            // check fails, MoveOperate restores the snapshot.
            CalcToF(false);

            // 조작이 성공했으면 모든 조작버튼을 활성화,
            if (MoveOperate() == true)
            {
                AllowedDirectionsInLeftTop = AllDirections();
                LogAllowedDirectionsInLeftTop();
                return true;
            }
            else
            {
                //  조작이 실패했으면 조작을 실패한 버튼을 비활성화
                AllowedDirectionsInLeftTop = GetOtherDirectionsWithoutDirection(direction);
                LogAllowedDirectionsInLeftTop();
                return false;
            }
        }

        /// <summary>
        /// 단일 기준점을 기준으로 우상단을 이동합니다.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="moveStep"></param>
        /// <returns></returns>
        public bool MoveRightTop(Direction direction, int moveStep = 1)
        {
            Log.Error(Tag, "Call MoveRightTop");
            LogAllowedDirectionsInRightTop();
            MemoryCalcData();


            // 전면 투사형이라면 좌하단을 이동합니다.
            if (projection_mode == "front-ceiling")
            {
                primaryToFInfo.LB = MoveToFPoint(primaryToFInfo.LB, direction, -moveStep);
            }
            else
            {
                primaryToFInfo.RT = MoveToFPoint(primaryToFInfo.RT, direction, moveStep);
            }
            CalcToF(false);

            if (MoveOperate() == true)
            {
                AllowedDirectionsInRightTop = AllDirections();
                LogAllowedDirectionsInRightTop();
                return true;
            }
            else
            {
                AllowedDirectionsInRightTop = GetOtherDirectionsWithoutDirection(direction);
                LogAllowedDirectionsInRightTop();
                return false;
            }
        }

        /// <summary>
        /// 입력된 Direction 을 제외한 Direction 리스트를 반환합니다.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private Direction[] GetOtherDirectionsWithoutDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.None:
                    return AllDirections();
                case Direction.Left:
                    return new Direction[] { Direction.None, Direction.Right, Direction.Up, Direction.Down };
                case Direction.Right:
                    return new Direction[] { Direction.None, Direction.Left, Direction.Up, Direction.Down };
                case Direction.Up:
                    return new Direction[] { Direction.None, Direction.Left, Direction.Right, Direction.Down };
                case Direction.Down:
                    return new Direction[] { Direction.None, Direction.Left, Direction.Right, Direction.Up };
                default:
                    return AllDirections();
            }
        }

        /// <summary>
        /// ToF 외곽선 전체 길이에 0.0005 를 곱해 한 번에 이동시켜야 하는 거리를 구합니다.
        /// </summary>
        /// <param name="inpoint"></param>
        /// <param name="direction"></param>
        /// <param name="moveStep"></param>
        /// <returns></returns>
        private PointF MoveToFPoint(PointF inpoint, Direction direction, int moveStep)
        {
            Log.Error(Tag, "Call MoveToFPoint");
            PointF result = new PointF(inpoint.X, inpoint.Y);
            float fullDistance = (float)(WarpingFunction.Distance(primaryToFInfo.LT, primaryToFInfo.RT) +
                WarpingFunction.Distance(primaryToFInfo.RT, primaryToFInfo.RB) +
                WarpingFunction.Distance(primaryToFInfo.RB, primaryToFInfo.LB) +
                WarpingFunction.Distance(primaryToFInfo.LB, primaryToFInfo.LT));

            // The step is 0.05% of the ToF outline's perimeter, so it scales with the quad size.
            // For example, a perimeter of 4000 gives a step of 2.0 per moveStep.
            float stepLength = fullDistance * 0.0005f;
            Log.Error(Tag, "stepLength = " + stepLength);

            // 조작부 버튼 클릭시 이동시킬 상세 위치를 조정 합니다.
            switch (direction)
            {
                case Direction.None:
                    break;
                case Direction.Left:
                    // A Left press increases X and a Right press decreases it; the same holds for
                    // Y with Up and Down. Sign flips for front-ceiling come from a negative
                    // moveStep, not from this switch.
                    result.X += (moveStep * stepLength);
                    break;
                case Direction.Right:
                    result.X -= (moveStep * stepLength);
                    break;
                case Direction.Up:
                    result.Y += (moveStep * stepLength);
                    break;
                case Direction.Down:
                    result.Y -= (moveStep * stepLength);
                    break;
            }
            Log.Error(Tag, "Finish MoveToFPoint");
            return result;
        }

        /// <summary>
        /// 단일 기준점을 기준으로 좌측 하단을 이동합니다.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="moveStep"></param>
        /// <returns></returns>
        public bool MoveLeftBottom(Direction direction, int moveStep = 1)
        {
            Log.Error(Tag, "Call MoveLeftBottom");
            LogAllowedDirectionsInLeftBottom();

            MemoryCalcData();

            // 전면 투사형이라면 우상단을 이동합니다.
            if (projection_mode == "front-ceiling")
            {
                primaryToFInfo.RT = MoveToFPoint(primaryToFInfo.RT, direction, -moveStep);
            }
            else
            {
                primaryToFInfo.LB = MoveToFPoint(primaryToFInfo.LB, direction, moveStep);
            }
            CalcToF(false);

            if (MoveOperate() == true)
            {
                AllowedDirectionsInLeftBottom = AllDirections();
                LogAllowedDirectionsInLeftBottom();
                return true;
            }
            else
            {
                AllowedDirectionsInLeftBottom = GetOtherDirectionsWithoutDirection(direction);
                LogAllowedDirectionsInLeftBottom();
                return false;
            }
        }

        /// <summary>
        /// 해당 함수를 호출 할 때의 상태에 따라 블렌딩 영역을 측정 합니다.
        /// </summary>
        /// <returns></returns>
        private bool MoveOperate()
        {
            // The blend-side step runs only if the viewing area calculation succeeds. Any failure
            // rolls back everything captured by MemoryCalcData.
            bool result1 = CalculateViewingArea(CurrentDeviceID);
            if (result1 == true)
            {
                if (ImageStyle == ImageStyle.Landscape)
                {
                    // Landscape images blend along the centre top and bottom edges; other styles
                    // blend along the left and right centres.
                    result1 = MoveCTCB();
                }
                else
                {
                    result1 = MoveLCRC();
                }
            }
            if(result1==false) RollBackCalcData();
            return result1;
        }

        /// <summary>
        /// 단일 기준점을 기준으로 우측 하단을 이동합니다.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="moveStep"></param>
        /// <returns></returns>
        public bool MoveRightBottom(Direction direction, int moveStep = 1)
        {
            Log.Error(Tag, "Call MoveRightBottom");
            LogAllowedDirectionsInRightBottom();
            MemoryCalcData();

            // 전면 투사형이라면 좌상단을 이동합니다.
            if (projection_mode == "front-ceiling")
            {
                primaryToFInfo.LT = MoveToFPoint(primaryToFInfo.LT, direction, -moveStep);
            }
            else
            {
                primaryToFInfo.RB = MoveToFPoint(primaryToFInfo.RB, direction, moveStep);
            }
            CalcToF(false);

            if (MoveOperate() == true)
            {
                AllowedDirectionsInRightBottom = AllDirections();
                LogAllowedDirectionsInRightBottom();
                return true;
            }
            else
            {
                AllowedDirectionsInRightBottom = GetOtherDirectionsWithoutDirection(direction);
                LogAllowedDirectionsInRightBottom();
                return false;
            }
        }

        /// <summary>
        /// 메자인 외곽점을 이동 시키는 함수인 MoveLeftTop 등의 함수는 레거시의 이방성 변형을 사용했습니다.<br/>
        /// 각도에 대한 이동은 조각별이 아닌 단일 원점을 기준으로 중심점을 회전 시킵니다.
        /// </summary>
        /// <param name="moveAngle"></param>
        /// <returns></returns>
        public bool MoveRotate(int moveAngle = 1)
        {
            Log.Error(Tag, "Call MoveRotate");
            MemoryCalcData();

            // The angle is replaced, not added to: each call rotates the current points by
            // -moveAngle * 0.1 around rotateAxes. For example, moveAngle 3 gives -0.3.
            currentAngle = -moveAngle * 0.1;

            // 중심 원점배열의 원소별로 변환시킨 점을 입력 합니다.
            Point2d[] rotatedPoints = new Point2d[]
            {
                Rotate(primaryToFInfo.LT, rotateAxes, currentAngle),
                Rotate(primaryToFInfo.RT, rotateAxes, currentAngle),
                Rotate(primaryToFInfo.LB, rotateAxes, currentAngle),
                Rotate(primaryToFInfo.RB, rotateAxes, currentAngle)
            };

            // 회전시킨 배열의 점을 다시 좌표별로 입력 합니다.
            primaryToFInfo.LT = new PointF((float)rotatedPoints[0].X, (float)rotatedPoints[0].Y);
            primaryToFInfo.RT = new PointF((float)rotatedPoints[1].X, (float)rotatedPoints[1].Y);
            primaryToFInfo.LB = new PointF((float)rotatedPoints[2].X, (float)rotatedPoints[2].Y);
            primaryToFInfo.RB = new PointF((float)rotatedPoints[3].X, (float)rotatedPoints[3].Y);

            CalcToF(false);
            return MoveOperate();
        }

        private void MemoryCalcData()
        {
            Log.Error(Tag, "Call MemoryCalcData");
            Log.Error(Tag, "null check");
            if(primaryToFEdgePoints == null)
            {
                Log.Error(Tag, "primaryToFEdgePoints is null");
                CalcToF(false);
            }
            // The snapshot is taken before any point moves, so a failed move can restore it;
            // RollBackCalcData copies every field captured here back.
            memory_primaryToFInfo = primaryToFInfo;
            Log.Error(Tag, "memory_primaryToFInfo = " + memory_primaryToFInfo.ToString());
            memory_EBInfos = new EBInfo[2];
            memory_EBInfos[0] = EBInfos[0];
            memory_EBInfos[1] = EBInfos[1];
            Log.Error(Tag, "memory_EBInfos[0] = " + memory_EBInfos[0].ToString() + ", memory_EBInfos[1] = " + memory_EBInfos[1].ToString());
            memory_primaryToFEdgePoints = new List<Point2d>();

            // This line and the one below index element 0 of each edge list, so an empty list
            // throws here before anything is saved.
            Log.Error(Tag, "null check : primaryToFEdgePoints[0].X = " + primaryToFEdgePoints[0].X.ToString());
            foreach (Point2d point in primaryToFEdgePoints)
            {
                memory_primaryToFEdgePoints.Add(point);
            }
            memory_secondaryToFEdgePoints = new List<Point2d>();

            Log.Error(Tag, "null check : secondaryToFEdgePoints[0].X = " + secondaryToFEdgePoints[0].X.ToString());
            foreach (Point2d point in secondaryToFEdgePoints)
            {
                memory_secondaryToFEdgePoints.Add(point);
            }
            memory_currentAngle = currentAngle;
            memory_moveCTstep = moveCTstep;
            memory_moveCBstep = moveCBstep;
            memory_moveLCstep = moveLCstep;
            memory_moveRCstep = moveRCstep;
            Log.Error(Tag, "memory_currentAngle = " + memory_currentAngle.ToString());
            Log.Error(Tag, "memory_moveCTstep = " + memory_moveCTstep.ToString());
            Log.Error(Tag, "memory_moveCBstep = " + memory_moveCBstep.ToString());
            Log.Error(Tag, "memory_moveLCstep = " + memory_moveLCstep.ToString());
            Log.Error(Tag, "memory_moveRCstep = " + memory_moveRCstep.ToString());
            Log.Error(Tag, "Finish MemoryCalcData");
        }
        private void RollBackCalcData()
        {
            // EBInfo values are assigned back as they stand; the edge-point lists are rebuilt as
            // new lists, so later edits don't change the snapshot.
            primaryToFInfo = memory_primaryToFInfo;
            EBInfos[0] = memory_EBInfos[0];
            EBInfos[1] = memory_EBInfos[1];
            primaryToFEdgePoints = new List<Point2d>();
            foreach (Point2d point in memory_primaryToFEdgePoints)
            {
                primaryToFEdgePoints.Add(point);
            }

            secondaryToFEdgePoints = new List<Point2d>();
            foreach (Point2d point in memory_secondaryToFEdgePoints)
            {
                secondaryToFEdgePoints.Add(point);
            }
            currentAngle = memory_currentAngle;
            moveCTstep = memory_moveCTstep;
            moveCBstep = memory_moveCBstep;
            moveLCstep = memory_moveLCstep;
            moveRCstep = memory_moveRCstep;
        }
        private Point2d[] secondaryToF_to_View(Point2d[] resizedB)
        {
            Point2d[] calcedB = new Point2d[4];

            for (int i = 0; i < 4; i++)
            {
                // Each of the four corners is mapped through the secondary ToF-to-view perspective
                // matrix. The input must hold at least four points.
                Point2d point = WarpingFunction.PerspectiveConvert(resizedB[i], secondaryMatrixToFToView);
                calcedB[i] = point;
            }

            return calcedB;
        }

        private Point2d[] primaryToF_to_View(Point2d[] resizedA)
        {
            Point2d[] calcedB = new Point2d[4];

            for (int i = 0; i < 4; i++)
            {
                Point2d point = WarpingFunction.PerspectiveConvert(resizedA[i], primaryMatrixToFToView);
                calcedB[i] = point;
            }

            return calcedB;
        }

        public bool MoveDefault()
        {
            moveCBstep = 0;
            moveCTstep = 0;
            moveLCstep = 0;
            moveRCstep = 0;

            // Resetting restores the corners from primaryToF and zeroes all blend steps, then
            // recomputes and saves the result through AdjustConfirm.
            primaryToFInfo = new EBInfo(primaryToF);

            CalcToF(false);
            CalculateViewingArea(CurrentDeviceID);
            WarpingForUserAdjust();
            AdjustConfirm();
            return true;
        }

        public bool AdjustConfirm()
        {
            // front-ceiling 모드는 bezel 값을 설정 합니다.
            if (projection_mode == "front-ceiling")
            {
                string location;

                // In front-ceiling mode the saved gain string holds four flags for the blend side,
                // then the blend pixel count twice, then 1. For example, Left with 120 pixels
                // gives "0,1,0,0,120,120,1".
                if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Left)
                    location = "0,1,0,0";
                else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Right)
                    location = "1,0,0,0";
                else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Top)
                    location = "0,0,0,1";
                else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Bottom)
                    location = "0,0,1,0";
                else
                    location = "0,0,0,0";

                string str = $@"{location},{EBInfos[CurrentDeviceID].BlendingPixel},{EBInfos[CurrentDeviceID].BlendingPixel},1";
                Set_VCONF_KEY_EDGE_BLENDING_GAIN(str);
            }
            else
            {
                Set_VCONF_KEY_EDGE_BLENDING_GAIN(EBInfos[CurrentDeviceID].EBGain());
            }
            // The state is saved only after the gain has been written, so the saved state matches
            // what was last applied.
            LastMemory();
            //Dim is always 50
            Set_VCONF_KEY_EDGE_BLENDING_BIAS(1, 50);
            return true;
        }
        /// <summary>
        /// 외곽점으로핀을 구하는 기존의 함수를 벗어나 8 핀으로 해야할 때 이 함수가 호출 됩니다.<br/>
        /// 이 함수가 끝나면 블렌딩 영역의 결과가 나오며 모드를 종료 시키면 최종적으로 자동 블렌딩과 동일하게 자동이 완료되었다는 결과가 나옵니다.
        /// </summary>
        private void CalculateFrom8Marker()
        {
            // 핀 좌표로 ToF Matrix 를 갱신 합니다.
            bool result;
            // If the ToF matrix can't be found, EBSuccess and ebEvent keep their previous values.
            result = FindWarpingMatrix_ToF();
            if (result)
            {
                #region 면적비 측정

                // 계산된 실측값으로 좌우 영역의 실측비율을 계산합니다.
                CalcToF(true);
                // A device ID of -1 is passed here, where the move handlers pass CurrentDeviceID.
                CalculateViewingArea(-1);
                #endregion 면적비 측정

                // 블렌딩 면적이 계산 되지 않으면 8핀측정 실패로 처리 합니다.
                if (EBOverlayPixels <= 0f)
                {
                    EBSuccess = false;
                    ebEvent = EBEvent.No8Marker;
                }
                else
                {
                    LastMemory();

                    EBSuccess = true;
                    ebEvent = EBEvent.Success;
                }
            }
        }

        private void LastMemory()
        {
            try
            {
                // 조작한 기록 중 가장 최근 정상동작을 저장 합니다.
                VconfHelper.SetVconfInt("db/projector/menu/ezblending_current_device_id", CurrentDeviceID);
                // The stored value starts with the current device ID, followed by the merged
                // EBInfos.
                VconfHelper.SetVconfString("db/projector/menu/ezblending_ebinfos", CurrentDeviceID.ToString() + "," + EBInfo.Merge(EBInfos));
                VconfHelper.SetVconfString("db/projector/menu/ezblending_ebviewing_sizef", EBViewingSizeF.ToString());
                VconfHelper.SetVconfString("db/projector/menu/ezblending_primary_tof", (primaryToFInfo.WarpingPoints("F3") + "," +
                    primaryMark1.X.ToString() + "," +
                    primaryMark1.Y.ToString() + "," +
                    primaryMark2.X.ToString() + "," +
                    primaryMark2.Y.ToString() + "," +
                    primaryMark3.X.ToString() + "," +
                    primaryMark3.Y.ToString() + "," +
                    primaryMark4.X.ToString() + "," +
                    primaryMark4.Y.ToString() + "," +
                    secondaryMark1.X.ToString() + "," +
                    secondaryMark1.Y.ToString() + "," +
                    secondaryMark2.X.ToString() + "," +
                    secondaryMark2.Y.ToString() + "," +
                    secondaryMark3.X.ToString() + "," +
                    secondaryMark3.Y.ToString() + "," +
                    secondaryMark4.X.ToString() + "," +
                    secondaryMark4.Y.ToString()));
                // The fields are written in this order: axis X, axis Y, angle, then the CT, CB, LC
                // and RC steps. Whatever reads this key has to use the same order.
                VconfHelper.SetVconfString("db/projector/menu/ezblending_user_adjust",
                    (rotateAxes.X.ToString() + "," +
                    rotateAxes.Y.ToString() + "," +
                    currentAngle.ToString() + "," +
                    moveCTstep.ToString() + "," +
                    moveCBstep.ToString() + "," +
                    moveLCstep.ToString() + "," +
                    moveRCstep.ToString()));
                Log.Error(Tag, "EB Saved LastMemory");
            }
            catch
            {
                Log.Error(Tag, "LastMemory Error  ");
            }
        }

        #region Canvas Rect Calc
        /// <summary>
        /// 전체 블렌딩 영역을 보여줍니다.
        /// </summary>
        private void FitToFullStrech(SizeF imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect)
        {
            Log.Error(Tag, "Call FitToFullStrech");

            // These ratios scale viewing-space units to preview pixels. For example, a viewing
            // width of 3840 shown at 1920 gives a ratio of 0.5.
            float width_ratio = imageSize.Width / EBViewingSizeF.Width;
            float height_ratio = imageSize.Height / EBViewingSizeF.Height;
            #region Calc Asset Rect
            // 보조화면은 Main 에서 [보조화면 크기] + [블렌딩 길이] 만큼 이동 합니다.
            float viewingWidthDiff = EBViewingSizeF.Width * width_ratio - imageSize.Width;
            //레거시에서는 0.25 를 지정해 1.25배로 앞단에서 확대했었습니다. 지금은 미묘하게 왼쪽에 치우치는게 보여 Diff 만큼 이동하도록 조정합니다.
            #endregion

            // xxxLong : 가로로 긴 이미지에서 메인 이미지의 경우, 보조 이미지의 경우
            // xxxShort : 세로로 긴 이미지에서 메인 이미지의 경우, 보조 이미지의 경우,
            float TopLeftPointLongX = -viewingWidthDiff / 2;
            float TopLeftPointShortY = -(EBViewingSizeF.Height * height_ratio - imageSize.Height) / 2;

            // 정적으로 할당하는 대신 결과 화면에 사용되는 계산 Base 변수를 화면용으로 대입 합니다.
            // 기본 방향에 해당하는 변수를 조금씩 이동시키며 대입 합니다.
            if (EBInfos[0].ImageStyle == ImageStyle.Landscape)
            {
                // 가로는 자르고 좌/우로 블렌딩 하는 방식
                primaryImageRect = new RectangleF(TopLeftPointLongX, 0, EBInfos[0].EBCalculatedSizeF.Width * width_ratio, imageSize.Height);

                // 보조화면은 화면의 가로사이즈를 이용해 밀어야 할 수치를 구하고
                // 그 값에서 블렌딩 픽셀 만큼을 뺍니다.
                secondaryImageRect = new RectangleF(EBInfos[0].EBCalculatedSizeF.Width * width_ratio + TopLeftPointLongX - EBInfos[1].BlendingPixel * width_ratio, 0, EBInfos[1].EBCalculatedSizeF.Width * width_ratio, imageSize.Height);
            }
            else
            {
                // 세로는 자르고 상/하로 블렌딩 하는 방식
                primaryImageRect = new RectangleF(0, TopLeftPointShortY, imageSize.Width, EBInfos[0].EBCalculatedSizeF.Height * height_ratio);

                // 보조화면은 시작 Top(Y) 기점에 블렌딩 픽셀 만큼을 확장 합니다.
                secondaryImageRect = new RectangleF(0, EBInfos[0].EBCalculatedSizeF.Height * height_ratio + TopLeftPointShortY - EBInfos[1].BlendingPixel * height_ratio, imageSize.Width, EBInfos[1].EBCalculatedSizeF.Height * height_ratio);
            }
            Log.Error(Tag, "Finish FitToFullStrech");
        }

        private void FitToHeight_Horizontal(SizeF imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect)
        {
            Log.Error(Tag, "Call FitToHeight_Horizontal");

            // 메인 이미지에 비해 가로로 긴 서브이미지의 경우는 간접 계산 합니다.
            // xxxLong : 가로로 긴 이미지에서 메인 이미지의 경우, 보조 이미지의 경우
            // xxxShort : 세로로 긴 이미지에서 메인 이미지의 경우, 보조 이미지의 경우,
            float display_length_ratio = imageSize.Height / EBViewingSizeF.Height;
            float totalImageRectLongHeight = EBViewingSizeF.Height * display_length_ratio;

            //레거시에서는 0.25 를 지정해 1.25배로 앞단에서 확대했었습니다. 지금은 미묘하게 왼쪽에 치우치는게 보여 Diff 만큼 이동하도록 조정합니다.
            float viewingWidthDiff = EBViewingSizeF.Width * display_length_ratio - imageSize.Width;

            // 정적으로 할당하는 대신 결과 화면에 사용되는 계산 Base 변수를 화면용으로 대입 합니다.
            // 기본 방향에 해당하는 변수를 조금씩 이동시키며 대입 합니다.
            // 가로는 자르고 좌/우로 블렌딩 하는 방식
            primaryImageRect = new RectangleF(-viewingWidthDiff / 2f,
                (imageSize.Height - totalImageRectLongHeight) / 2,
                EBInfos[0].EBCalculatedSizeF.Width * display_length_ratio,
                totalImageRectLongHeight);

            // 보조화면은 화면의 가로사이즈를 이용해 밀어야 할 수치를 구하고
            // 그 값에서 블렌딩 픽셀 만큼을 뺍니다.
            secondaryImageRect = new RectangleF((EBInfos[0].EBCalculatedSizeF.Width * display_length_ratio) - viewingWidthDiff / 2f - EBInfos[1].BlendingPixel * display_length_ratio, (imageSize.Height - totalImageRectLongHeight) / 2,
                EBInfos[1].EBCalculatedSizeF.Width * display_length_ratio,
                totalImageRectLongHeight);
            Log.Error(Tag, "Finish FitToHeight_Horizontal");
        }

        private void FitToWidth_Horizontal(SizeF imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect)
        {
            Log.Error(Tag, "Call FitToWidth_Horizontal");
            // 디스플레이 이미지에 대한 실제 Rect 의 사이즈 비율을 구합니다.
            float display_asset_ratio = imageSize.Width / EBViewingSizeF.Width;

            // 가로 사이즈에 대한 Viewing 사이즈 비율을 구해 Height 가 가득참 시의 정상 Height 를 구합니다.
            float totalImageRectLongHeight = EBViewingSizeF.Height * display_asset_ratio;

            //레거시에서는 0.25 를 지정해 1.25배로 앞단에서 확대했었습니다. 지금은 미묘하게 왼쪽에 치우치는게 보여 Diff 만큼 이동하도록 조정합니다.
            float viewingWidthDiff = EBViewingSizeF.Width * display_asset_ratio - imageSize.Width;

            // 정적으로 할당하는 대신 결과 화면에 사용되는 계산 Base 변수를 화면용으로 대입 합니다.
            // 기본 방향에 해당하는 변수를 조금씩 이동시키며 대입 합니다.
            // 가로는 자르고 좌/우로 블렌딩 하는 방식
            primaryImageRect = new RectangleF(-viewingWidthDiff / 2f,
                (imageSize.Height - totalImageRectLongHeight) / 2,
                EBInfos[0].EBCalculatedSizeF.Width * display_asset_ratio,
                totalImageRectLongHeight);

            // This follows the same overlap rule as the other fit modes: the primary width minus
            // the secondary's blend width, both scaled.
            secondaryImageRect = new RectangleF((EBInfos[0].EBCalculatedSizeF.Width * display_asset_ratio) - viewingWidthDiff / 2f - EBInfos[1].BlendingPixel * display_asset_ratio, (imageSize.Height - totalImageRectLongHeight) / 2,
                EBInfos[1].EBCalculatedSizeF.Width * display_asset_ratio,
                totalImageRectLongHeight);
            Log.Error(Tag, "Finish FitToWidth_Horizontal");
        }

        //Fit To Left, Top
        private void FitToWidth_Vertical(SizeF imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect)
        {
            Log.Error(Tag, "Call FitToWidth_Vertical");
            // 디스플레이 이미지에 대한 실제 Rect 의 사이즈 비율을 구합니다.
            float display_asset_ratio = imageSize.Width / EBViewingSizeF.Width;

            // 메인 이미지에 비해 세로로 기본 사이즈가 긴 서브이미지의 경우는 간접 계산 합니다.
            float totalImageRectShortWidth = EBViewingSizeF.Width * display_asset_ratio;

            //레거시에서는 0.25 를 지정해 1.25배로 앞단에서 확대했었습니다. 지금은 미묘하게 왼쪽에 치우치는게 보여 Diff 만큼 이동하도록 조정합니다.
            float viewingHeightDiff = EBViewingSizeF.Height * display_asset_ratio - imageSize.Height;

            primaryImageRect = new RectangleF(0,
                -viewingHeightDiff / 2f,
                totalImageRectShortWidth,
                EBInfos[0].EBCalculatedSizeF.Height * display_asset_ratio);

            // 보조화면은 화면의 세로사이즈를 이용해 밀어야 할 수치를 구하고
            // 그 값에서 블렌딩 픽셀 만큼을 뺍니다.
            secondaryImageRect = new RectangleF(0,
                (EBInfos[0].EBCalculatedSizeF.Height * display_asset_ratio) - viewingHeightDiff / 2f - EBInfos[1].BlendingPixel * display_asset_ratio,
                totalImageRectShortWidth,
                EBInfos[1].EBCalculatedSizeF.Height * display_asset_ratio);
            Log.Error(Tag, "Finish FitToWidth_Vertical");
        }
        /// <summary>
        /// 카메라 모델에서만 불리는 함수, //Fit To Center Of Right, Bottom
        /// </summary>
        /// <param name="imageSize"></param>
        private void FitToHeight_Vertical(SizeF imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect)
        {
            Log.Error(Tag, "Call FitToHeight_Vertical");
            //레거시에서는 0.25 를 지정해 1.25배로 앞단에서 확대했었습니다. 지금은 미묘하게 왼쪽에 치우치는게 보여 Diff 만큼 이동하도록 조정합니다.
            // 디스플레이 이미지에 대한 실제 Rect 의 사이즈 비율을 구합니다.
            float display_asset_ratio = imageSize.Height / EBViewingSizeF.Height;

            float viewingWidthDiff = EBViewingSizeF.Width * display_asset_ratio - imageSize.Width;
            float viewingHeightDiff = EBViewingSizeF.Height * display_asset_ratio - imageSize.Height;

            float wideImageRectWidth = EBViewingSizeF.Width * display_asset_ratio;

            primaryImageRect = new RectangleF(-viewingWidthDiff / 2,
                -viewingHeightDiff /2f,
                wideImageRectWidth,
                EBInfos[0].EBCalculatedSizeF.Height * display_asset_ratio);

            secondaryImageRect = new RectangleF(-viewingWidthDiff / 2,
                (EBInfos[0].EBCalculatedSizeF.Height * display_asset_ratio) - viewingHeightDiff / 2 - EBInfos[1].BlendingPixel * display_asset_ratio,
                wideImageRectWidth,
                EBInfos[1].EBCalculatedSizeF.Height * display_asset_ratio);
            Log.Error(Tag, "Finish FitToHeight_Vertical");
        }
        #endregion Canvas Rect Calc
        #endregion Functions
    }

}
