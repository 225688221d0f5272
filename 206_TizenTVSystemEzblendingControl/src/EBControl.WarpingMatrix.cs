/*
 * Works out how two sets of four detected marks relate to a fixed 1920x1080 reference frame and to
 * a corner quad read from vconf, and stores the resulting homography matrices and edge point lists
 * in EBControl fields. FindWarpingMatrix_ToF maps a ring of probe points near the frame centre
 * through each mark set's homography and scores them with CheckPrimaryBar. From the pair of scores
 * it accepts, swaps or rotates the primary and secondary marks, or fails with OtherError. CalcToF
 * can wait for bToFDone and then read the quad into primaryToFInfo, flipping it for front-ceiling
 * mode, before deriving ToF-to-view and view-to-ToF matrices for both sets; the secondary set is
 * mapped through a matrix fitted to the primary. Rotate turns a point about an origin by an angle
 * in degrees.
 */
using Tizen.TV.System.EzblendingControl.Helpers;
using System;
using OpenCvSharp;
using System.Threading;
using System.Collections.Generic;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        /// <summary>
        /// Returns false only when the pair of CheckPrimaryBar scores matches none of the accepted
        /// combinations, after setting ebEvent to OtherError. When UseUserAdjust is true the check
        /// is skipped and it returns true. Reads the eight mark fields, so they must hold the
        /// detected positions before the call.
        /// </summary>
        private bool FindWarpingMatrix_ToF()
        {
            Tizen.Log.Error(Tag, "Call FindWarpingMatrix", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5375);
            // Reference corners in the order top-left, top-right, bottom-left, bottom-right, inset
            // by EdgeGap from a 1920x1080 frame whose last pixel is (1919,1079). With EdgeGap 100
            // they are (100,100), (1819,100), (100,979) and (1819,979). The mark arrays below use
            // the same order, so mark1 pairs with top-left and mark4 with bottom-right.
            Point2d[] refCoordiDest = new Point2d[] { new Point2d(EdgeGap, EdgeGap), new Point2d(1919 - EdgeGap, EdgeGap),
                new Point2d(EdgeGap, 1079 - EdgeGap), new Point2d(1919 - EdgeGap, 1079 - EdgeGap) };
            Point2d[] primaryObjectPoints = new Point2d[] { new Point2d(primaryMark1.X, primaryMark1.Y), new Point2d(primaryMark2.X, primaryMark2.Y),
                new Point2d(primaryMark3.X, primaryMark3.Y), new Point2d(primaryMark4.X, primaryMark4.Y) };
            Point2d[] secondaryObjectPoints = new Point2d[] { new Point2d(secondaryMark1.X, secondaryMark1.Y), new Point2d(secondaryMark2.X, secondaryMark2.Y),
                new Point2d(secondaryMark3.X, secondaryMark3.Y), new Point2d(secondaryMark4.X, secondaryMark4.Y) };
            // Twelve probe points outlining a 200-pixel square centred on (960,540). Its four
            // corners come first, then two extra points on each of the top and bottom edges at x
            // 910 and 1010, then two on each of the left and right edges at y 490 and 590.
            Point2d[] testPoints = new Point2d[] { new Point2d(860, 440), new Point2d(1060, 440), new Point2d(860, 640), new Point2d(1060, 640),
                new Point2d(910, 440), new Point2d(910, 640), new Point2d(1010, 440), new Point2d(1010, 640), new Point2d(860, 490), new Point2d(1060, 490),
                new Point2d(860, 590), new Point2d(1060, 590)};
            
            // User-adjusted marks skip scoring entirely; only the automatic path can swap, rotate
            // or reject the mark sets.
            if(UseUserAdjust == false)
            {
                // Homography fitted between the reference corners and the primary marks;
                // PerspectiveConvert applies it to each probe point below.
                double[,] primaryCameraToReference = WarpingFunction.FindHomoMat(refCoordiDest, primaryObjectPoints);
                List<Point2d> tempPrimaryTestPoint = new List<Point2d>();
                foreach(Point2d tp in testPoints)
                {
                    Point2d mt = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), primaryCameraToReference);
                    // MoveRealCordinate receives the mapped point with a zero third value, and the
                    // probe keeps 2*mt minus its result, which mirrors the shift that
                    // MoveRealCordinate applies. For example, if mt (100,50) moves to (103,48),
                    // the stored point is (97,52).
                    LED mttest = MoveRealCordinate(new LED(mt.X, mt.Y, 0));
                    tempPrimaryTestPoint.Add(new Point2d(mt.X - (mttest.X - mt.X), mt.Y - (mttest.Y - mt.Y)));
                }
                List<Point2d> UseGreenArrayPrimaryTestPoint = new List<Point2d>();
                foreach(Point2d tp in tempPrimaryTestPoint)
                {
                    // Divides each corrected point by scaleRatio: with scaleRatio 2, (97,52)
                    // becomes (48.5,26). A scaleRatio of zero would give infinities or NaN here.
                    UseGreenArrayPrimaryTestPoint.Add(new Point2d(tp.X / scaleRatio, tp.Y / scaleRatio));
                }

                // Sets the shared class flag before scoring; because it is true here, both
                // CheckPrimaryBar calls below receive the scaled arrays.
                UseGreenArrayForPrimary = true;
                int primaryCheck = CheckPrimaryBar(UseGreenArrayForPrimary == true ? UseGreenArrayPrimaryTestPoint.ToArray() : tempPrimaryTestPoint.ToArray());
                
                // Repeats the primary probe mapping with the secondary marks, so both score lists
                // come from identical probe positions.
                double[,] secondaryCameraToReference = WarpingFunction.FindHomoMat(refCoordiDest, secondaryObjectPoints);
                List<Point2d> tempSecondaryTestPoint = new List<Point2d>();
                foreach(Point2d tp in testPoints)
                {
                    Point2d st = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), secondaryCameraToReference);
                    LED sttest =  MoveRealCordinate(new LED(st.X, st.Y, 0));
                    tempSecondaryTestPoint.Add(new Point2d(st.X - (sttest.X - st.X), st.Y - (sttest.Y - st.Y)));
                }
                List<Point2d> UseGreenArraySecondaryTestPoint = new List<Point2d>();
                foreach(Point2d tp in tempSecondaryTestPoint)
                {
                    UseGreenArraySecondaryTestPoint.Add(new Point2d(tp.X / scaleRatio, tp.Y / scaleRatio));
                }

                // The secondary probes are also scored with CheckPrimaryBar, which puts both
                // results on one scale; the branches below read them as a pair.
                int primaryTestPointCheck = CheckPrimaryBar(UseGreenArrayForPrimary == true ? UseGreenArraySecondaryTestPoint.ToArray() : tempSecondaryTestPoint.ToArray());
                Tizen.Log.Error(Tag, "primaryCheck = " + primaryCheck.ToString() + ", " + primaryTestPointCheck.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5452);
                
                // The pairs (0,2), (0,3) and (1,2) are accepted as they are. (2,0) swaps the sets,
                // (3,1) reassigns both arrays through RotateMarksInCamera, and (1,3) does that and
                // then swaps. Any other pair fails, including equal scores.
                if (primaryCheck == 0 && primaryTestPointCheck == 2)
                {
                    //Primary is correct
                }
                else if (primaryCheck == 2 && primaryTestPointCheck == 0)
                {
                    //Primary is Wrong
                    //secondary to primary
                    ReversePrimaryToSecondary(ref primaryObjectPoints, ref secondaryObjectPoints);
                }
                else if (primaryCheck == 1 && primaryTestPointCheck == 3)
                {
                    // RotateMarksInCamera overwrites both local arrays through out parameters, and
                    // the swap then runs on its results.
                    RotateMarksInCamera(out primaryObjectPoints, out secondaryObjectPoints);
                    //secondary to primary
                    ReversePrimaryToSecondary(ref primaryObjectPoints, ref secondaryObjectPoints);
                }
                else if (primaryCheck == 3 && primaryTestPointCheck == 1)
                {
                    // Rotation alone, without the swap used for the mirrored (1,3) case.
                    RotateMarksInCamera(out primaryObjectPoints, out secondaryObjectPoints);
                }
                else if ((primaryCheck == 0 && primaryTestPointCheck == 3) || (primaryCheck == 1 && primaryTestPointCheck == 2))
                {
                    //primary is correct
                }
                else
                {
                    // Leaves OtherError in ebEvent for the caller and skips the mark logging
                    // below.
                    ebEvent = EBEvent.OtherError;
                    return false;
                }
                
            }

            // Logs the mark fields as they stand after any swap or rotation helper has run.
            Tizen.Log.Error(Tag, "primaryMark1 = " + primaryMark1.X.ToString() + ", " + primaryMark1.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5485);
            Tizen.Log.Error(Tag, "primaryMark2 = " + primaryMark2.X.ToString() + ", " + primaryMark2.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5486);
            Tizen.Log.Error(Tag, "primaryMark3 = " + primaryMark3.X.ToString() + ", " + primaryMark3.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5487);
            Tizen.Log.Error(Tag, "primaryMark4 = " + primaryMark4.X.ToString() + ", " + primaryMark4.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5488);
            Tizen.Log.Error(Tag, "secondaryMark1 = " + secondaryMark1.X.ToString() + ", " + secondaryMark1.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5489);
            Tizen.Log.Error(Tag, "secondaryMark2 = " + secondaryMark2.X.ToString() + ", " + secondaryMark2.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5490);
            Tizen.Log.Error(Tag, "secondaryMark3 = " + secondaryMark3.X.ToString() + ", " + secondaryMark3.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5491);
            Tizen.Log.Error(Tag, "secondaryMark4 = " + secondaryMark4.X.ToString() + ", " + secondaryMark4.Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "FindWarpingMatrix_ToF", 5492);
            
            
            // Reached either with UseUserAdjust true or with an accepted score pair.
            return true;
        }
        
        /// <summary>
        /// Builds the primary and secondary matrices between the vconf quad and the full view, plus
        /// the two edge point lists, and stores them all in fields. With useToFRead false it reads
        /// nothing from vconf and reuses primaryToFInfo and rotateAxes from an earlier call.
        /// </summary>
        private void CalcToF(bool useToFRead = true)
        {
            Point2d[] refCoordiDest = new Point2d[] { new Point2d(EdgeGap, EdgeGap), new Point2d(1919 - EdgeGap, EdgeGap),
                new Point2d(EdgeGap, 1079 - EdgeGap), new Point2d(1919 - EdgeGap, 1079 - EdgeGap) };
            Point2d[] primaryObjectPoints = new Point2d[] { new Point2d(primaryMark1.X, primaryMark1.Y), new Point2d(primaryMark2.X, primaryMark2.Y),
                new Point2d(primaryMark3.X, primaryMark3.Y), new Point2d(primaryMark4.X, primaryMark4.Y) };
            Point2d[] secondaryObjectPoints = new Point2d[] { new Point2d(secondaryMark1.X, secondaryMark1.Y), new Point2d(secondaryMark2.X, secondaryMark2.Y),
                new Point2d(secondaryMark3.X, secondaryMark3.Y), new Point2d(secondaryMark4.X, secondaryMark4.Y) };
            // Full-frame corners with no inset, in the same top-left, top-right, bottom-left,
            // bottom-right order as the reference corners.
            Point2d[] toFToView = new Point2d[] { new Point2d(0,0), new Point2d(1919,0),
                new Point2d(0,1079), new Point2d(1919,1079) };
            
            Point2d[] sourcePoints;
            
            if(useToFRead)
            {
                int i = 0;
                // Polls bToFDone once per millisecond for up to 5000 tries. That is roughly five
                // seconds, or more, since Thread.Sleep(1) can sleep longer. The read below runs
                // whether or not the flag was set in time.
                for(i = 0; i < 5000; i++)
                {
                    if(bToFDone)
                    {
                        break;
                    }
                    Thread.Sleep(1);
                }
                // The callback is closed on both the done path and the timeout path before the
                // stored points are read.
                CloseCallBack_ToF();
                Thread.Sleep(1);
                Tizen.Log.Error(Tag, "GetVconfString VCONF_KEY_PROJECTION_POINTS_FROM_LIBKEYSTONE", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5536);
                // The boolean result is ignored here, unlike the projection_mode read below, so
                // EBInfo receives whatever string the helper leaves in primaryToF.
                VconfHelper.GetVconfString("db/projector/menu/projection_points_from_libKeystone", "", out primaryToF);
                Tizen.Log.Error(Tag, "VCONF_KEY_PROJECTION_POINTS_FROM_LIBKEYSTONE = " + primaryToF, "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5538);
                // EBInfo is built from that string and supplies the LT, RT, LB and RB corners used
                // below.
                primaryToFInfo = new EBInfo(primaryToF);
                // rotateAxes is the mean of the four quad corners: LT (0,0), RT (100,0), LB (0,50)
                // and RB (100,50) give (50,25).
                rotateAxes = new Point2d((primaryToFInfo.LT.X + primaryToFInfo.RT.X + primaryToFInfo.LB.X + primaryToFInfo.RB.X) / 4.0, (primaryToFInfo.LT.Y + primaryToFInfo.RT.Y + primaryToFInfo.LB.Y + primaryToFInfo.RB.Y) / 4.0);
            }
            else
            {
                // Uses primaryToFInfo unchanged, so it must already hold the quad from an earlier
                // read.
                Tizen.Log.Error(Tag, "UserAdjust VCONF_KEY_PROJECTION_POINTS_FROM_LIBKEYSTONE", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5546);
                Tizen.Log.Error(Tag, "UserAdjust VCONF_KEY_PROJECTION_POINTS_FROM_LIBKEYSTONE = " + primaryToFInfo.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5547);
            }

            // Corners are taken in LT, RT, LB, RB order to line up with toFToView.
            sourcePoints = new Point2d[] { new Point2d(primaryToFInfo.LT.X, primaryToFInfo.LT.Y), new Point2d(primaryToFInfo.RT.X, primaryToFInfo.RT.Y),
                new Point2d(primaryToFInfo.LB.X, primaryToFInfo.LB.Y), new Point2d(primaryToFInfo.RB.X, primaryToFInfo.RB.Y) };
            
            // A failed read sets the mode to "---", which matches no mode test, so the unflipped
            // quad is kept.
            if(!VconfHelper.GetVconfString("memory/projector/menu/projection_mode", "", out projection_mode))
                projection_mode = "---";

            Tizen.Log.Error(Tag, "GetVconfString VCONF_KEY_PROJECTION_MODE = " + projection_mode.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5564);
            if(projection_mode == "front-ceiling")
            {
                // For front-ceiling the quad is negated, a 180-degree turn about the origin, and
                // listed as RB, LB, RT, LT. This keeps the corner that becomes top-left after
                // negation paired with view corner (0,0); for example, LT (10,20) ends up last as
                // (-10,-20).
                sourcePoints = new Point2d[] { new Point2d(-primaryToFInfo.RB.X, -primaryToFInfo.RB.Y), new Point2d(-primaryToFInfo.LB.X, -primaryToFInfo.LB.Y),
                    new Point2d(-primaryToFInfo.RT.X, -primaryToFInfo.RT.Y), new Point2d(-primaryToFInfo.LT.X, -primaryToFInfo.LT.Y) };
            }
            // Both directions between the quad and the full view are fitted separately rather than
            // by inverting one matrix.
            primaryMatrixToFToView = WarpingFunction.FindHomoMat(sourcePoints, toFToView);
            primaryMatrixViewToToF = WarpingFunction.FindHomoMat(toFToView, sourcePoints);
            
            List<Point2d> testPoints1 = new List<Point2d>();
            // Maps the view corners back through the view-to-quad matrix; the results only feed
            // the log lines that follow.
            foreach(Point2d tp in toFToView)
            {
                Point2d t = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), primaryMatrixViewToToF);
                testPoints1.Add(t);
            }
            Tizen.Log.Error(Tag, "testPoints1 = " + testPoints1[0].X.ToString() + ", " + testPoints1[0].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5585);
            Tizen.Log.Error(Tag, "testPoints2 = " + testPoints1[1].X.ToString() + ", " + testPoints1[1].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5586);
            Tizen.Log.Error(Tag, "testPoints3 = " + testPoints1[2].X.ToString() + ", " + testPoints1[2].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5587);
            Tizen.Log.Error(Tag, "testPoints4 = " + testPoints1[3].X.ToString() + ", " + testPoints1[3].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5588);

            double[,] toF_To_refCoordi = WarpingFunction.FindHomoMat(primaryObjectPoints, refCoordiDest);
            // The view corners mapped through this fit between the reference corners and the
            // primary marks become testPoints2, logged below as the primary camera edge points.
            double[,] refCoordi_To_toF = WarpingFunction.FindHomoMat(refCoordiDest, primaryObjectPoints);

            List<Point2d> testPoints2 = new List<Point2d>();
            foreach(Point2d tp in toFToView)
            {
                Point2d p = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), refCoordi_To_toF);
                testPoints2.Add(p);
            }
            
            // Same array instance as refCoordiDest, not a copy.
            Point2d[] TESTsecondaryObjectPoints = refCoordiDest;
                
            double[,] secondaryRefCoordiToMark = WarpingFunction.FindHomoMat(secondaryObjectPoints, TESTsecondaryObjectPoints);
            // Fitted with the same argument order as refCoordi_To_toF, so testPointsPastSecondary
            // is the secondary counterpart of testPoints2.
            double[,] secondaryMarkToRefCoordi = WarpingFunction.FindHomoMat(TESTsecondaryObjectPoints, secondaryObjectPoints);
                
            List<Point2d> testPointsPastSecondary = new List<Point2d>();
            foreach(Point2d tp in toFToView)
            {
                Point2d p = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), secondaryMarkToRefCoordi);
                testPointsPastSecondary.Add(p);
            }
            
            Tizen.Log.Error(Tag, "primaryCameraEdgePoints1 = " + testPoints2[0].X.ToString() + ", " + testPoints2[0].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5619);
            Tizen.Log.Error(Tag, "primaryCameraEdgePoints2 = " + testPoints2[1].X.ToString() + ", " + testPoints2[1].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5620);
            Tizen.Log.Error(Tag, "primaryCameraEdgePoints3 = " + testPoints2[2].X.ToString() + ", " + testPoints2[2].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5621);
            Tizen.Log.Error(Tag, "primaryCameraEdgePoints4 = " + testPoints2[3].X.ToString() + ", " + testPoints2[3].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5622);

            Tizen.Log.Error(Tag, "secondaryCameraEdgePoints1 = " + testPointsPastSecondary[0].X.ToString() + ", " + testPointsPastSecondary[0].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5623);
            Tizen.Log.Error(Tag, "secondaryCameraEdgePoints2 = " + testPointsPastSecondary[1].X.ToString() + ", " + testPointsPastSecondary[1].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5624);
            Tizen.Log.Error(Tag, "secondaryCameraEdgePoints3 = " + testPointsPastSecondary[2].X.ToString() + ", " + testPointsPastSecondary[2].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5625);
            Tizen.Log.Error(Tag, "secondaryCameraEdgePoints4 = " + testPointsPastSecondary[3].X.ToString() + ", " + testPointsPastSecondary[3].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5626);

            // One matrix is fitted from the primary edge points to the quad and applied to both
            // edge lists. The secondary points therefore land in the quad's coordinates through
            // the primary's relation.
            double[,] camerasTof = WarpingFunction.FindHomoMat(testPoints2.ToArray(), sourcePoints);
            // Both edge lists are replaced with new list instances on each call rather than
            // cleared.
            primaryToFEdgePoints = new List<Point2d>();
            foreach (Point2d tp in testPoints2)
            {
                Point2d p = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), camerasTof);
                primaryToFEdgePoints.Add(p);
            }
            secondaryToFEdgePoints = new List<Point2d>();
            foreach (Point2d tp in testPointsPastSecondary)
            {
                Point2d p = WarpingFunction.PerspectiveConvert(new Point2d(tp.X, tp.Y), camerasTof);
                secondaryToFEdgePoints.Add(p);
            }

            Tizen.Log.Error(Tag, "primaryToFEdgePoints1 = " + primaryToFEdgePoints[0].X.ToString() + ", " + primaryToFEdgePoints[0].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5645);
            Tizen.Log.Error(Tag, "primaryToFEdgePoints2 = " + primaryToFEdgePoints[1].X.ToString() + ", " + primaryToFEdgePoints[1].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5646);
            Tizen.Log.Error(Tag, "primaryToFEdgePoints3 = " + primaryToFEdgePoints[2].X.ToString() + ", " + primaryToFEdgePoints[2].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5647);
            Tizen.Log.Error(Tag, "primaryToFEdgePoints4 = " + primaryToFEdgePoints[3].X.ToString() + ", " + primaryToFEdgePoints[3].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5648);

            Tizen.Log.Error(Tag, "secondaryToFEdgePoints1 = " + secondaryToFEdgePoints[0].X.ToString() + ", " + secondaryToFEdgePoints[0].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5649);
            Tizen.Log.Error(Tag, "secondaryToFEdgePoints2 = " + secondaryToFEdgePoints[1].X.ToString() + ", " + secondaryToFEdgePoints[1].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5650);
            Tizen.Log.Error(Tag, "secondaryToFEdgePoints3 = " + secondaryToFEdgePoints[2].X.ToString() + ", " + secondaryToFEdgePoints[2].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5651);
            Tizen.Log.Error(Tag, "secondaryToFEdgePoints4 = " + secondaryToFEdgePoints[3].X.ToString() + ", " + secondaryToFEdgePoints[3].Y.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "CalcToF", 5652);

            // Secondary matrices are fitted between its mapped edge points and the full view, in
            // both directions, mirroring the primary pair fitted from sourcePoints.
            secondaryMatrixToFToView = WarpingFunction.FindHomoMat(secondaryToFEdgePoints.ToArray(), toFToView);
            secondaryMatrixViewToToF = WarpingFunction.FindHomoMat(toFToView, secondaryToFEdgePoints.ToArray());
        }

        /// <summary>
        /// Turns p about origin by angle degrees with the standard rotation matrix. In a frame
        /// where y grows downward, a positive angle turns clockwise on screen.
        /// </summary>
        private Point2d Rotate(Point2d p, Point2d origin, double angle)
        {
            // Converts degrees to radians, so 90 becomes pi/2.
            angle = Math.PI / 180 * angle;
            // Example: p (2,1) turned about (1,1) by 90 has offset (1,0), which rotates to (0,1),
            // giving (1,2). Math.Cos(pi/2) is about 6e-17 rather than zero, so results carry tiny
            // rounding errors.
            Point2d np = new Point2d(
                (p.X - origin.X) * Math.Cos(angle) - (p.Y - origin.Y) * Math.Sin(angle) + origin.X,
                (p.X - origin.X) * Math.Sin(angle) + (p.Y - origin.Y) * Math.Cos(angle) + origin.Y);
            return np;
        }
    }
}
