/*
 * Moves the shared seam points between two adjacent quadrilaterals, A and B, and rewarps both so
 * they stay joined. Each public Move method first calls MemoryCalcData and then changes one
 * cumulative offset (moveCTstep, moveCBstep, moveLCstep or moveRCstep). It then calls MoveCTCB for
 * seams split left and right (A beside B) or MoveLCRC for seams split top and bottom (A above B).
 * Those rebuild each area through a homography, map it to view coordinates and reject it through
 * AdjustIn or a non-intersection test. Otherwise they round and clamp the corners into EBInfos and
 * send the current device's points through WarpingForUserAdjust. On rejection or no change the
 * caller calls RollBackCalcData and narrows the matching AllowedDirections list so callers can see
 * which way is still open.
 */
using System;
using System.Linq;
using System.Text;
using OpenCvSharp;
using Tizen.TV.System;
using Tizen.TV.Security;
using System.Runtime.CompilerServices;
namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        #region Properties
        /// <summary>
        /// Accepts a view-space quad only if each corner stays on its own side of the 0..1919 by
        /// 0..1079 frame and no edge is too short. Corners are ordered top-left, top-right,
        /// bottom-left, bottom-right, so only the outward coordinates of each corner are tested.
        /// The int casts truncate toward zero, so -0.7 reads as 0 and passes, and 1919.9 reads as
        /// 1919 and passes. The Math.Max/Math.Min clamping in MoveCTCB and MoveLCRC covers that
        /// slack.
        /// </summary>
        private bool AdjustIn(Point2d[] AinView)
        {
            //Range check
            if ((int)AinView[0].X < 0 || (int)AinView[0].Y < 0) return false;
            if ((int)AinView[1].X > 1919 || (int)AinView[1].Y < 0) return false;
            if ((int)AinView[2].X < 0 || (int)AinView[2].Y > 1079) return false;
            if ((int)AinView[3].X > 1919 || (int)AinView[3].Y > 1079) return false;
            //Minimize check
            double LengthTopTemp = WarpingFunction.Distance(AinView[0], AinView[1]);
            // The top edge (corner 0 to 1) must be at least 200 long and the left edge (0 to 2) at
            // least 100. LengthTopTemp is reused for the bottom edge (2 to 3) and LengthLeftTemp
            // for the right edge (1 to 3).
            if (LengthTopTemp < 200) return false;
            double LengthLeftTemp = WarpingFunction.Distance(AinView[0], AinView[2]);
            if (LengthLeftTemp < 100) return false;
            LengthTopTemp = WarpingFunction.Distance(AinView[2], AinView[3]);
            if (LengthTopTemp < 200) return false;
            LengthLeftTemp = WarpingFunction.Distance(AinView[1], AinView[3]);
            if (LengthLeftTemp < 100) return false;
            return true;
        }
        #region Moving Center
        /// <summary>
        /// Rebuilds A and B for a seam split left and right: A's right side meets B's left side.
        /// Returns true only when both warped areas pass AdjustIn, still intersect, and differ from
        /// memory_EBInfos after rounding. Only in that case are EBInfos written and pushed.
        /// </summary>
        private bool MoveCTCB()
        {
            Tizen.Log.Error(Tag, "Call MoveCTCB");
            //Found Point that A and B use
            Point2d[] A_area_in_A = (Point2d[])this.AreaPointsInA.Clone();
            Point2d[] B_area_in_B = (Point2d[])this.AreaPointsInB.Clone();
            // The top seam point is the midpoint of A's top-right and B's top-left corner, for
            // example (1000,50) and (980,60) give (990,55). sub_p1p2 is the same midpoint for A's
            // bottom-right and B's bottom-left.
            Point2d main_p1p2 = new Point2d((AreaPointsInA[1].X + AreaPointsInB[0].X) / 2, (AreaPointsInA[1].Y + AreaPointsInB[0].Y) / 2);
            Point2d sub_p1p2 = new Point2d((AreaPointsInA[3].X + AreaPointsInB[2].X) / 2, (AreaPointsInA[3].Y + AreaPointsInB[2].Y) / 2);

            // Point2d is a struct, so this copies it and main_p1p2 keeps the unmoved position for
            // src. With moveCTstep = -3 the example becomes (990,52).
            Point2d p1p2 = main_p1p2;
            // Both offsets are totals measured from the base midpoints, not increments. So the top
            // and bottom seam points are each placed at their own current offset on every call.
            p1p2.Y += moveCTstep;
            Point2d p3p4 = sub_p1p2;
            p3p4.Y += moveCBstep;

            // Four matching pairs in the same order: A's left corners map to themselves and the
            // seam points map to their moved positions. The homography therefore keeps A's left
            // edge in place and drags its right side.
            Point2d[] src = new Point2d[4] { AreaPointsInA[0], main_p1p2, AreaPointsInA[2], sub_p1p2 };
            Point2d[] dst = new Point2d[4] { AreaPointsInA[0], p1p2, AreaPointsInA[2], p3p4 };

            double[,] homo = WarpingFunction.FindHomoMat(src, dst);
            for (int i = 0; i < dst.Length; i++)
            {
                // Every corner is mapped from the original AreaPointsInA. A[1] and A[3] only lie
                // near the seam midpoints, so they land where the homography sends them, not
                // exactly on p1p2 or p3p4.
                A_area_in_A[i] = WarpingFunction.PerspectiveConvert(AreaPointsInA[i], homo);
            }

            // A is converted with the primary mapping unless the primary is on the Right or
            // Bottom, in which case A uses the secondary one. B mirrors this at the next
            // conversion.
            Point2d[] Ainview = primaryToF_to_View(A_area_in_A);
            if (PrimaryPosition == Location.Right || PrimaryPosition == Location.Bottom)
            {
                Ainview = secondaryToF_to_View(A_area_in_A);
            }
            // Rejects before B is computed; nothing has been written yet, so returning false
            // leaves EBInfos untouched.
            if (!AdjustIn(Ainview))
            {
                return false;
            }

            // For B the seam points are the moving pair and B's right corners stay fixed, the
            // mirror of A's setup.
            src = new Point2d[4] { main_p1p2, AreaPointsInB[1], sub_p1p2, AreaPointsInB[3] };
            dst = new Point2d[4] { p1p2, AreaPointsInB[1], p3p4, AreaPointsInB[3] };

            homo = WarpingFunction.FindHomoMat(src, dst);
            for (int i = 0; i < dst.Length; i++)
            {
                B_area_in_B[i] = WarpingFunction.PerspectiveConvert(AreaPointsInB[i], homo);
            }
            Point2d[] Binview = secondaryToF_to_View(B_area_in_B);
            if (PrimaryPosition == Location.Right || PrimaryPosition == Location.Bottom)
            {
                Binview = primaryToF_to_View(B_area_in_B);
            }
            if (!AdjustIn(Binview))
            {
                return false;
            }

            // The two areas, as closed polygons in their own area coordinates, must still
            // intersect; a move that separates them is rejected.
            if (!WarpingFunction.IsIntersect(WarpingFunction.ToClosedPoints(A_area_in_A), WarpingFunction.ToClosedPoints(B_area_in_B))) return false;
            Tizen.Log.Error(Tag, "MoveCTCB is Available Area.");

            EBInfo[] Warping_temp = new EBInfo[2];
            Warping_temp[0] = new EBInfo();
            Warping_temp[1] = new EBInfo();
            // Math.Round with zero digits rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            // Each coordinate is then clamped toward the frame, for example a top-right X of
            // 1919.6 passes AdjustIn but rounds to 1920 and is stored as 1919.
            Warping_temp[0].LT = new PointF((float)Math.Max(0, Math.Round(Ainview[0].X, 0)), (float)Math.Max(0, Math.Round(Ainview[0].Y, 0)));
            Warping_temp[0].RT = new PointF((float)Math.Min(1919, Math.Round(Ainview[1].X, 0)), (float)Math.Max(0, Math.Round(Ainview[1].Y, 0)));
            Warping_temp[0].LB = new PointF((float)Math.Max(0, Math.Round(Ainview[2].X, 0)), (float)Math.Min(1079, Math.Round(Ainview[2].Y, 0)));
            Warping_temp[0].RB = new PointF((float)Math.Min(1919, Math.Round(Ainview[3].X, 0)), (float)Math.Min(1079, Math.Round(Ainview[3].Y, 0)));
            Warping_temp[1].LT = new PointF((float)Math.Max(0, Math.Round(Binview[0].X, 0)), (float)Math.Max(0, Math.Round(Binview[0].Y, 0)));
            Warping_temp[1].RT = new PointF((float)Math.Min(1919, Math.Round(Binview[1].X, 0)), (float)Math.Max(0, Math.Round(Binview[1].Y, 0)));
            Warping_temp[1].LB = new PointF((float)Math.Max(0, Math.Round(Binview[2].X, 0)), (float)Math.Min(1079, Math.Round(Binview[2].Y, 0)));
            Warping_temp[1].RB = new PointF((float)Math.Min(1919, Math.Round(Binview[3].X, 0)), (float)Math.Min(1079, Math.Round(Binview[3].Y, 0)));
            // Warping_temp holds whole numbers. An offset too small to change any rounded corner
            // matches memory_EBInfos, and false is returned, which the callers treat like an
            // out-of-range move.
            if ((memory_EBInfos[0].LT.X == Warping_temp[0].LT.X) && (memory_EBInfos[0].LT.Y == Warping_temp[0].LT.Y) &&
                 (memory_EBInfos[0].RT.X == Warping_temp[0].RT.X) && (memory_EBInfos[0].RT.Y == Warping_temp[0].RT.Y) &&
                 (memory_EBInfos[0].LB.X == Warping_temp[0].LB.X) && (memory_EBInfos[0].LB.Y == Warping_temp[0].LB.Y) &&
                 (memory_EBInfos[0].RB.X == Warping_temp[0].RB.X) && (memory_EBInfos[0].RB.Y == Warping_temp[0].RB.Y) &&
                 (memory_EBInfos[1].LT.X == Warping_temp[1].LT.X) && (memory_EBInfos[1].LT.Y == Warping_temp[1].LT.Y) &&
                 (memory_EBInfos[1].RT.X == Warping_temp[1].RT.X) && (memory_EBInfos[1].RT.Y == Warping_temp[1].RT.Y) &&
                 (memory_EBInfos[1].LB.X == Warping_temp[1].LB.X) && (memory_EBInfos[1].LB.Y == Warping_temp[1].LB.Y) &&
                 (memory_EBInfos[1].RB.X == Warping_temp[1].RB.X) && (memory_EBInfos[1].RB.Y == Warping_temp[1].RB.Y))
                return false;
            Tizen.Log.Error(Tag, "MoveCTCB is Changing.");
            // Only the four corners of each existing EBInfos entry are overwritten; any other
            // members of those entries are kept.
            this.EBInfos[0].LT = Warping_temp[0].LT;
            this.EBInfos[0].RT = Warping_temp[0].RT;
            this.EBInfos[0].LB = Warping_temp[0].LB;
            this.EBInfos[0].RB = Warping_temp[0].RB;
            this.EBInfos[1].LT = Warping_temp[1].LT;
            this.EBInfos[1].RT = Warping_temp[1].RT;
            this.EBInfos[1].LB = Warping_temp[1].LB;
            this.EBInfos[1].RB = Warping_temp[1].RB;
            // Both entries were updated, but only the one at CurrentDeviceID is sent.
            WarpingForUserAdjust();
            Tizen.Log.Error(Tag, "MoveCTCB is finish WarpingForUserAdjust.");

            return true;
        }

        /// <summary>
        /// Same pipeline as MoveCTCB for a seam split top and bottom: A's bottom side meets B's top
        /// side, and the seam points move along X using moveLCstep and moveRCstep.
        /// </summary>
        private bool MoveLCRC()
        {
            Tizen.Log.Error(Tag, "Call MoveLCRC");
            Point2d[] A_area_in_A = (Point2d[])this.AreaPointsInA.Clone();
            Point2d[] B_area_in_B = (Point2d[])this.AreaPointsInB.Clone();
            // A's bottom-left (index 2) and B's top-left (index 0) give the left seam point. For
            // example (100,540) and (110,530) give (105,535). A's bottom-right and B's top-right
            // give the right seam point.
            Point2d main_p1p2 = new Point2d((AreaPointsInA[2].X + AreaPointsInB[0].X) / 2, (AreaPointsInA[2].Y + AreaPointsInB[0].Y) / 2);
            Point2d sub_p1p2 = new Point2d((AreaPointsInA[3].X + AreaPointsInB[1].X) / 2, (AreaPointsInA[3].Y + AreaPointsInB[1].Y) / 2);

            // Copies of the struct; with moveLCstep = 4 the example becomes (109,535) while
            // main_p1p2 stays put for src.
            Point2d p1p2 = main_p1p2;
            p1p2.X += moveLCstep;
            Point2d p3p4 = sub_p1p2;
            p3p4.X += moveRCstep;

            // A's top corners map to themselves, so only A's bottom side follows the moved seam
            // points.
            Point2d[] src = new Point2d[4] { AreaPointsInA[0], AreaPointsInA[1], main_p1p2, sub_p1p2 };
            Point2d[] dst = new Point2d[4] { AreaPointsInA[0], AreaPointsInA[1], p1p2, p3p4 };

            double[,] homo = WarpingFunction.FindHomoMat(src, dst);
            for (int i = 0; i < dst.Length; i++)
            {
                A_area_in_A[i] = WarpingFunction.PerspectiveConvert(AreaPointsInA[i], homo);
            }

            Point2d[] Ainview = primaryToF_to_View(A_area_in_A);
            if (PrimaryPosition == Location.Right || PrimaryPosition == Location.Bottom)
            {
                Ainview = secondaryToF_to_View(A_area_in_A);
            }
            if (!AdjustIn(Ainview))
            {
                return false;
            }

            // B's bottom corners stay fixed and its top side follows the seam points.
            src = new Point2d[4] { main_p1p2, sub_p1p2, AreaPointsInB[2], AreaPointsInB[3] };
            dst = new Point2d[4] { p1p2, p3p4, AreaPointsInB[2], AreaPointsInB[3] };

            homo = WarpingFunction.FindHomoMat(src, dst);
            for (int i = 0; i < dst.Length; i++)
            {
                B_area_in_B[i] = WarpingFunction.PerspectiveConvert(AreaPointsInB[i], homo);
            }
            Point2d[] Binview = secondaryToF_to_View(B_area_in_B);
            if (PrimaryPosition == Location.Right || PrimaryPosition == Location.Bottom)
            {
                Binview = primaryToF_to_View(B_area_in_B);
            }
            if (!AdjustIn(Binview))
            {
                return false;
            }

            // Same intersection test, rounding, clamping, no-change check and write-back as
            // MoveCTCB.
            if (!WarpingFunction.IsIntersect(WarpingFunction.ToClosedPoints(A_area_in_A), WarpingFunction.ToClosedPoints(B_area_in_B))) return false;
            Tizen.Log.Error(Tag, "MoveLCRC is Available Area.");

            EBInfo[] Warping_temp = new EBInfo[2];
            Warping_temp[0] = new EBInfo();
            Warping_temp[1] = new EBInfo();
            Warping_temp[0].LT = new PointF((float)Math.Max(0, Math.Round(Ainview[0].X, 0)), (float)Math.Max(0, Math.Round(Ainview[0].Y, 0)));
            Warping_temp[0].RT = new PointF((float)Math.Min(1919, Math.Round(Ainview[1].X, 0)), (float)Math.Max(0, Math.Round(Ainview[1].Y, 0)));
            Warping_temp[0].LB = new PointF((float)Math.Max(0, Math.Round(Ainview[2].X, 0)), (float)Math.Min(1079, Math.Round(Ainview[2].Y, 0)));
            Warping_temp[0].RB = new PointF((float)Math.Min(1919, Math.Round(Ainview[3].X, 0)), (float)Math.Min(1079, Math.Round(Ainview[3].Y, 0)));
            Warping_temp[1].LT = new PointF((float)Math.Max(0, Math.Round(Binview[0].X, 0)), (float)Math.Max(0, Math.Round(Binview[0].Y, 0)));
            Warping_temp[1].RT = new PointF((float)Math.Min(1919, Math.Round(Binview[1].X, 0)), (float)Math.Max(0, Math.Round(Binview[1].Y, 0)));
            Warping_temp[1].LB = new PointF((float)Math.Max(0, Math.Round(Binview[2].X, 0)), (float)Math.Min(1079, Math.Round(Binview[2].Y, 0)));
            Warping_temp[1].RB = new PointF((float)Math.Min(1919, Math.Round(Binview[3].X, 0)), (float)Math.Min(1079, Math.Round(Binview[3].Y, 0)));
            if ((memory_EBInfos[0].LT.X == Warping_temp[0].LT.X) && (memory_EBInfos[0].LT.Y == Warping_temp[0].LT.Y) &&
                 (memory_EBInfos[0].RT.X == Warping_temp[0].RT.X) && (memory_EBInfos[0].RT.Y == Warping_temp[0].RT.Y) &&
                 (memory_EBInfos[0].LB.X == Warping_temp[0].LB.X) && (memory_EBInfos[0].LB.Y == Warping_temp[0].LB.Y) &&
                 (memory_EBInfos[0].RB.X == Warping_temp[0].RB.X) && (memory_EBInfos[0].RB.Y == Warping_temp[0].RB.Y) &&
                 (memory_EBInfos[1].LT.X == Warping_temp[1].LT.X) && (memory_EBInfos[1].LT.Y == Warping_temp[1].LT.Y) &&
                 (memory_EBInfos[1].RT.X == Warping_temp[1].RT.X) && (memory_EBInfos[1].RT.Y == Warping_temp[1].RT.Y) &&
                 (memory_EBInfos[1].LB.X == Warping_temp[1].LB.X) && (memory_EBInfos[1].LB.Y == Warping_temp[1].LB.Y) &&
                 (memory_EBInfos[1].RB.X == Warping_temp[1].RB.X) && (memory_EBInfos[1].RB.Y == Warping_temp[1].RB.Y))
                return false;
            Tizen.Log.Error(Tag, "MoveLCRC is Changing.");
            this.EBInfos[0].LT = Warping_temp[0].LT;
            this.EBInfos[0].RT = Warping_temp[0].RT;
            this.EBInfos[0].LB = Warping_temp[0].LB;
            this.EBInfos[0].RB = Warping_temp[0].RB;
            this.EBInfos[1].LT = Warping_temp[1].LT;
            this.EBInfos[1].RT = Warping_temp[1].RT;
            this.EBInfos[1].LB = Warping_temp[1].LB;
            this.EBInfos[1].RB = Warping_temp[1].RB;
            WarpingForUserAdjust();
            Tizen.Log.Error(Tag, "MoveLCRC is finish WarpingForUserAdjust.");

            return true;
        }
        /// <summary>
        /// Changes the top seam offset by moveStep, Up subtracting and Down adding, and lets
        /// MoveCTCB validate and apply it. Success allows None, Up and Down again. Failure rolls
        /// back and allows only None and the opposite direction. Any other direction rolls back and
        /// returns false without touching the allowed list.
        /// </summary>
        public bool MoveCenterTop(Direction direction, int moveStep = 1)
        {
            Tizen.Log.Error(Tag, "Call MoveCenterTop =" + direction.ToString());
            // Logs the list as it stood before this call. The foreach in the log method throws on
            // a null array, so AllowedDirectionsInCenterTop must already be assigned.
            LogAllowedDirectionsInCenterTop();
            // Called before the offset changes so that the RollBackCalcData calls below have state
            // to return to.
            MemoryCalcData();

            if (direction == Direction.Up)
            {
                // The whole step is applied before the loop, for example moveCTstep 5 with
                // moveStep 3 becomes 2.
                moveCTstep -= moveStep;
                // Both branches return, so only the i = 0 pass runs and adds 0, and the full
                // moveStep is tried at once. With moveStep 0 or less the body never runs, MoveCTCB
                // is not called, and execution reaches the final return true.
                for (int i = 0; i < moveStep; i++)
                {
                    moveCTstep += i;
                    if (MoveCTCB())
                    {
                        AllowedDirectionsInCenterTop = new Direction[]
                        {
                            Direction.None,
                            Direction.Up,
                            Direction.Down,
                        };
                        LogAllowedDirectionsInCenterTop();

                        return true;
                    }
                    else
                    {
                        // Failure means out of frame, too small, no longer intersecting, or no
                        // visible change. After rolling back, Up is dropped so the user can only
                        // go back Down.
                        RollBackCalcData();
                        AllowedDirectionsInCenterTop = new Direction[]
                        {
                        Direction.None,
                        Direction.Down,
                        };
                        LogAllowedDirectionsInCenterTop();

                        return false;
                    }
                }
            }
            else if (direction == Direction.Down)
            {
                // Down adds the step to the same offset; on failure below, only Up stays allowed.
                moveCTstep += moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveCTstep -= i;
                    if (MoveCTCB())
                    {
                        AllowedDirectionsInCenterTop = new Direction[]
                        {
                            Direction.None,
                            Direction.Up,
                            Direction.Down,
                        };
                        LogAllowedDirectionsInCenterTop();

                        return true;
                    }
                    else
                    {
                        RollBackCalcData();
                        AllowedDirectionsInCenterTop = new Direction[]
                        {
                        Direction.None,
                        Direction.Up,
                        };
                        LogAllowedDirectionsInCenterTop();

                        return false;
                    }
                }
            }
            else
            {
                // Directions other than Up and Down cannot move this seam point; the list logged
                // is the unchanged one.
                RollBackCalcData();
                LogAllowedDirectionsInCenterTop();

                return false;
            }
            // Reached only when the loop ran zero times, that is when moveStep is 0 or less.
            return true;
        }

        /// <summary>
        /// Same flow as MoveCenterTop, driving moveCBstep instead. MoveCTCB applies both offsets,
        /// so the bottom seam point moves while the top one keeps its current offset.
        /// </summary>
        public bool MoveCenterBottom(Direction direction, int moveStep = 1)
        {
            Tizen.Log.Error(Tag, "Call MoveCenterBottom =" + direction.ToString());
            LogAllowedDirectionsInCenterBottom();
            MemoryCalcData();

            if (direction == Direction.Up)
            {
                // Up subtracts from moveCBstep, for example 0 with moveStep 2 gives -2.
                moveCBstep -= moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveCBstep += i;
                    // MoveCTCB uses moveCTstep and moveCBstep together, so this recomputes both
                    // seam points from their base midpoints.
                    if (MoveCTCB())
                    {
                        AllowedDirectionsInCenterBottom = new Direction[]
                        {
                            Direction.None,
                            Direction.Up,
                            Direction.Down,
                        };
                        LogAllowedDirectionsInCenterBottom();

                        return true;
                    }
                    else
                    {
                        // On failure only None and Down remain in AllowedDirectionsInCenterBottom.
                        RollBackCalcData();
                        AllowedDirectionsInCenterBottom = new Direction[]
                        {
                        Direction.None,
                        Direction.Down,
                        };
                        LogAllowedDirectionsInCenterBottom();

                        return false;
                    }
                }
            }
            else if (direction == Direction.Down)
            {
                moveCBstep += moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveCBstep -= i;
                    if (MoveCTCB())
                    {
                        AllowedDirectionsInCenterBottom = new Direction[]
                        {
                            Direction.None,
                            Direction.Up,
                            Direction.Down,
                        };
                        LogAllowedDirectionsInCenterBottom();

                        return true;
                    }
                    else
                    {
                        RollBackCalcData();
                        AllowedDirectionsInCenterBottom = new Direction[]
                        {
                        Direction.None,
                        Direction.Up,
                        };
                        LogAllowedDirectionsInCenterBottom();

                        return false;
                    }
                }
            }
            else
            {
                RollBackCalcData();
                LogAllowedDirectionsInCenterBottom();
                return false;
            }
            return true;
        }
        #endregion

        #region Moving Left
        /// <summary>
        /// Writes the current allowed list as space-separated names, for example "None Left ". The
        /// list must be non-null, or the foreach throws.
        /// </summary>
        private void LogAllowedDirectionsInLeftCenter()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInLeftCenter)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInLeftCenter =" + stringBuilder.ToString());
        }
        /// <summary>
        /// Replaced with a new array by MoveLeftCenter rather than changed in place.
        /// </summary>
        public Direction[] AllowedDirectionsInLeftCenter { get; private set; }
        #endregion

        #region Moving Right
        private void LogAllowedDirectionsInRightCenter()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInRightCenter)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInRightCenter =" + stringBuilder.ToString());

        }
        /// <summary>
        /// Replaced with a new array by MoveRightCenter rather than changed in place.
        /// </summary>
        public Direction[] AllowedDirectionsInRightCenter { get; private set; }
        #endregion
        #region Centering
        /// <summary>
        /// Publicly readable lists of directions; in this code the CenterTop and CenterBottom lists
        /// are replaced by MoveCenterTop and MoveCenterBottom after each attempt.
        /// </summary>
        public Direction[] AllowedDirectionsInCenterTop { get; private set; }
        public Direction[] AllowedDirectionsInLeftTop { get; private set; }
        public Direction[] AllowedDirectionsInRightTop { get; private set; }
        public Direction[] AllowedDirectionsInLeftBottom { get; private set; }
        public Direction[] AllowedDirectionsInCenterBottom { get; private set; }
        public Direction[] AllowedDirectionsInRightBottom { get; private set; }
        /// <summary>
        /// Same logging pattern as the other Log methods; throws on a null
        /// AllowedDirectionsInCenterTop.
        /// </summary>
        private void LogAllowedDirectionsInCenterTop()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInCenterTop)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInCenterTop =" + stringBuilder.ToString());
        }
        /// <summary>
        /// Same pattern for AllowedDirectionsInCenterBottom, logged at entry and after each attempt
        /// of MoveCenterBottom.
        /// </summary>
        private void LogAllowedDirectionsInCenterBottom()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInCenterBottom)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInCenterBottom =" + stringBuilder.ToString());
        }

        private void LogAllowedDirectionsInLeftTop()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInLeftTop)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInLeftTop =" + stringBuilder.ToString());
        }
        private void LogAllowedDirectionsInRightTop()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInRightTop)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInRightTop =" + stringBuilder.ToString());
        }

        private void LogAllowedDirectionsInLeftBottom()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInLeftBottom)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInLeftBottom =" + stringBuilder.ToString());
        }
        private void LogAllowedDirectionsInRightBottom()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in AllowedDirectionsInRightBottom)
            {
                stringBuilder.Append(item.ToString() + " ");
            }
            Tizen.Log.Error(Tag, "AllowedDirectionsInRightBottom =" + stringBuilder.ToString());
        }
        #endregion
        #endregion

        #region Methods
        #region Centering
        #region Moving Left

        /// <summary>
        /// Changes the left seam point's X offset, Right adding and Left subtracting, and lets
        /// MoveLCRC validate and apply it. Success allows None, Left and Right. Failure rolls back
        /// and keeps only None and the opposite direction. Up, Down or None roll back and return
        /// false with the list unchanged.
        /// </summary>
        public bool MoveLeftCenter(Direction direction, int moveStep = 1)
        {
            Tizen.Log.Error(Tag, "Call MoveLeftCenter =" + direction.ToString());
            LogAllowedDirectionsInLeftCenter();
            MemoryCalcData();

            if (direction == Direction.Right)
            {
                // For example moveLCstep 0 with moveStep 5 becomes 5; the loop's first pass
                // subtracts i = 0, so 5 is tried.
                moveLCstep += moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveLCstep -= i;
                    if (MoveLCRC())
                    {
                        AllowedDirectionsInLeftCenter = new Direction[]
                        {
                            Direction.None,
                            Direction.Left,
                            Direction.Right,
                        };
                        LogAllowedDirectionsInLeftCenter();

                        return true;
                    }
                    else
                    {
                        // Moving right failed, so only None and Left are allowed afterwards.
                        RollBackCalcData();
                        AllowedDirectionsInLeftCenter = new Direction[]
                        {
                        Direction.None,
                        Direction.Left,
                        };
                        LogAllowedDirectionsInLeftCenter();

                        return false;
                    }
                }
            }
            else if (direction == Direction.Left)
            {
                // Left subtracts the step; on failure below, only None and Right remain.
                moveLCstep -= moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveLCstep += i;
                    if (MoveLCRC())
                    {
                        AllowedDirectionsInLeftCenter = new Direction[]
                        {
                            Direction.None,
                            Direction.Left,
                            Direction.Right,
                        };
                        LogAllowedDirectionsInLeftCenter();

                        return true;
                    }
                    else
                    {
                        RollBackCalcData();
                        AllowedDirectionsInLeftCenter = new Direction[]
                        {
                        Direction.None,
                        Direction.Right,
                        };
                        LogAllowedDirectionsInLeftCenter();

                        return false;
                    }

                }
            }
            else
            {
                RollBackCalcData();
                LogAllowedDirectionsInLeftCenter();
                return false;
            }
            return true;
        }
        #endregion
        #region Moving Right

        /// <summary>
        /// Same flow as MoveLeftCenter for the right seam point, driving moveRCstep. MoveLCRC
        /// applies both X offsets, so the left seam point stays at its current offset.
        /// </summary>
        public bool MoveRightCenter(Direction direction, int moveStep = 1)
        {
            Tizen.Log.Error(Tag, "Call MoveRightCenter =" + direction.ToString());
            LogAllowedDirectionsInRightCenter();
            MemoryCalcData();

            if (direction == Direction.Right)
            {
                // Right adds the step, for example moveRCstep -2 with moveStep 3 becomes 1.
                moveRCstep += moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveRCstep -= i;
                    if (MoveLCRC())
                    {
                        AllowedDirectionsInRightCenter = new Direction[]
                        {
                            Direction.None,
                            Direction.Left,
                            Direction.Right,
                        };
                        LogAllowedDirectionsInRightCenter();

                        return true;
                    }
                    else
                    {
                        // Moving right failed, so only None and Left remain in
                        // AllowedDirectionsInRightCenter.
                        RollBackCalcData();
                        AllowedDirectionsInRightCenter = new Direction[]
                        {
                        Direction.None,
                        Direction.Left
                        };
                        LogAllowedDirectionsInRightCenter();

                        return false;
                    }
                }
            }
            else if (direction == Direction.Left)
            {
                // Left subtracts the step; on failure below, only None and Right remain.
                moveRCstep -= moveStep;
                for (int i = 0; i < moveStep; i++)
                {
                    moveRCstep += i;
                    if (MoveLCRC())
                    {
                        AllowedDirectionsInRightCenter = new Direction[]
                        {
                            Direction.None,
                            Direction.Left,
                            Direction.Right,
                        };
                        LogAllowedDirectionsInRightCenter();

                        return true;
                    }
                    else
                    {
                        RollBackCalcData();
                        AllowedDirectionsInRightCenter = new Direction[]
                        {
                        Direction.None,
                        Direction.Right,
                        };
                        LogAllowedDirectionsInRightCenter();
                        return false;
                    }

                }
            }
            else
            {
                RollBackCalcData();
                LogAllowedDirectionsInRightCenter();
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Sends the current device's four corners as one string through
        /// Set_VCONF_KEY_EXTERN_WARPING_POINTS. EBInfos must already hold the new corners, which is
        /// why MoveCTCB and MoveLCRC call this after writing them.
        /// </summary>
        private void WarpingForUserAdjust()
        {
            // In "front-ceiling" mode the quad is rotated 180 degrees: each point becomes (1919 -
            // x, 1079 - y) and the corner order is reversed to RB, LB, RT, LT. That way the string
            // still lists the rotated frame's top-left first. For example an RB of (1900,1060) is
            // written first as "19,19".
            if (projection_mode == "front-ceiling")
            {
                string str = (1919.0f - EBInfos[CurrentDeviceID].RB.X).ToString("0") + "," + (1079.0f - EBInfos[CurrentDeviceID].RB.Y).ToString("0") + "," +
                             (1919.0f - EBInfos[CurrentDeviceID].LB.X).ToString("0") + "," + (1079.0f - EBInfos[CurrentDeviceID].LB.Y).ToString("0") + "," +
                             (1919.0f - EBInfos[CurrentDeviceID].RT.X).ToString("0") + "," + (1079.0f - EBInfos[CurrentDeviceID].RT.Y).ToString("0") + "," +
                             (1919.0f - EBInfos[CurrentDeviceID].LT.X).ToString("0") + "," + (1079.0f - EBInfos[CurrentDeviceID].LT.Y).ToString("0");
                Set_VCONF_KEY_EXTERN_WARPING_POINTS(str);
            }
            else
            {
                // Any other mode sends EBInfo's own WarpingPoints output with format "0", so there
                // is no rotation.
                Set_VCONF_KEY_EXTERN_WARPING_POINTS(EBInfos[CurrentDeviceID].WarpingPoints("0"));
            }
        }
        #endregion
        /// <summary>
        /// Returns a new array each call, holding None, Left, Right, Up and Down in that order.
        /// Callers can store it without sharing one instance between lists.
        /// </summary>
        private Direction[] AllDirections()
        {
            Direction[] Array = new Direction[5];
            Array[0] = Direction.None;
            Array[1] = Direction.Left;
            Array[2] = Direction.Right;
            Array[3] = Direction.Up;
            Array[4] = Direction.Down;

            return Array;
        }
        #endregion
    }
}
