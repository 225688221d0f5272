/*
 * Refreshes the signed-in user's subscription list from the server and can poll until a
 * subscription change made elsewhere shows up there. Execute blocks on one background task. That
 * task may reset the auto free trial, then fetches the list and, if asked, polls it, refreshes
 * device subscription status and may poll coupon details. ServerManager's call handler is locked
 * before the task starts. It is released directly when the final fetch fails, or otherwise in
 * OnUpdated, the callback of the completion command. A detected cancel or subscription change then
 * starts a content sync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal class ServerSyncSubscriptionUserListCommand : CommandBase
	{
		public override void Execute()
		{
			ArtLog.E("Execute+ isNeedCheckSubscribe(" + isNeedCheckSubscribe + "), ID(" + ID + "), isNeedCheckCoupon(" + isNeedCheckCoupon + "), usedCouponID(" + usedCouponID + "), type(" + type + ")");

			// Without an SSO login nothing is requested and the handler is not yet locked, so
			// returning here needs no unlock.
			if (SSOControl.Instance.IsSSOLoginStatus() == false)
			{
				ArtLog.E("SSOControl.Instance.IsSSOLoginStatus false return");
				return;
			}

			ServerSyncType serverSyncType = ServerSyncType.None;
			// ret holds the result of the latest list fetch and decides below whether the
			// completion command or a direct unlock follows.
			bool ret = true;

			AutoFreeTrialResetResponse autoFreeTrialResetResponse = null;
			ServerGetSubscriptionUserList subscriptionUserList = new ServerGetSubscriptionUserList(true);

			// Every path after this must reach either OnUpdated or the else branch after the task,
			// because those are the two places that unlock.
			ServerManager.Instance.LockToCallHandler(this);

			// Wait blocks Execute's thread for the whole polling run. Exceptions are caught inside
			// the task, so they never reach Wait.
			Task.Run(async () =>
			{
				try
				{
					if (DataUtil.IsNeedToResetAutoFreeTrial() == true)
					{
						ArtLog.E("Auto Free Trial reset start");
						
						// The response is kept so the reset flag is removed at the end only if a
						// reset was made and the fetched data passes the validity check.
						autoFreeTrialResetResponse = await ServerManager.Instance.ResetAutoFreeTrialAsync();
					}

					ret = await subscriptionUserList.RequestSyncServerDataAsync();

					if (isNeedCheckSubscribe == true)
					{
						List<SubscriptionInfo> subscriptionInfoList;
						DBControl.Instance.GetSubscriptionInfo(out subscriptionInfoList);
						// With an empty ID, the first locally subscribed entry is used; otherwise
						// the entry with the matching ID. It is read once before polling, so each
						// server copy is compared with the local state from before the change.
						SubscriptionInfo findSubscriptionInfo = string.IsNullOrEmpty(ID) ? subscriptionInfoList.Find(x => x.IsSubscribedStatus())
																						 : subscriptionInfoList.Find(x => x.ID == ID);

						// Polls at most 120 rounds, waiting one second and refetching each round,
						// about two minutes in total. A round ends early only when a branch below
						// breaks.
						for (int i = 0; i < 120; i++)
						{
							List<SubscriptionUser> serverSubscriptionUserList = subscriptionUserList.SubscriptionUserData?.SubscriptionUserList;
							SubscriptionUser findServerSubscriptionUser = string.IsNullOrEmpty(ID) ? serverSubscriptionUserList?.Find(x => x.IsSubscribed == "Yes")
																								   : serverSubscriptionUserList?.Find(x => x.ID == ID);
							if (findServerSubscriptionUser != null)
							{
								if (type == SubsciptionType.CancelSubscription)
								{
									ArtLog.E("[CancelSubscription] CancelStatus[db(" + findSubscriptionInfo?.CancelStatus + "),server(" + findServerSubscriptionUser.CancelStatus + ")], IsSubscribed[server(" + subscriptionUserList?.SubscriptionUserData?.IsSubscribed + "),serverItem(" + findServerSubscriptionUser.IsSubscribed + ")]");
									// A cancel counts as synced when the server's CancelStatus is
									// "Yes" and differs from the local one. If the server entry is
									// still subscribed, only the cancel state changed; otherwise
									// the subscription itself ended.
									if (findServerSubscriptionUser.CancelStatus != findSubscriptionInfo?.CancelStatus
										&& findServerSubscriptionUser.CancelStatus == "Yes")
									{
										serverSyncType = findServerSubscriptionUser.IsSubscribed == "Yes" ? ServerSyncType.ChangedCancelState : ServerSyncType.ChangedSubscriptionState;

										ArtLog.E($"[CancelSubscription] break! Request sync ArtServerSyncContentDataCommand {serverSyncType}");

										break;
									}
								}
								else if (type == SubsciptionType.Subscription)
								{
									ArtLog.E("[Subscription] RenewalDate[db(" + findSubscriptionInfo?.RenewalDate + "),server(" + findServerSubscriptionUser.RenewalDate + ")], IsSubscribed[(" + subscriptionUserList?.SubscriptionUserData?.IsSubscribed + "),serverItem(" + findServerSubscriptionUser.IsSubscribed + ")]");
									// A new subscription counts as synced when the server has a
									// renewal date, the local one is empty and the server entry is
									// subscribed. With no local entry, null never equals "", so
									// all 120 rounds run.
									if (findServerSubscriptionUser.RenewalDate != "" 
										&& findSubscriptionInfo?.RenewalDate == "" && findServerSubscriptionUser.IsSubscribed == "Yes")
									{
										serverSyncType = ServerSyncType.ChangedSubscriptionState;

										ArtLog.E($"[Subscription] break! Request sync ArtServerSyncContentDataCommand {serverSyncType}");

										break;
									}
								}
								else
								{
									ArtLog.E($"[else] [{type}], IsSubscribed[({subscriptionUserList?.SubscriptionUserData?.IsSubscribed}),serverItem({findServerSubscriptionUser.IsSubscribed})]");
									ArtLog.E("[else] RenewalDate[db(" + findSubscriptionInfo?.RenewalDate + "),server(" + findServerSubscriptionUser.RenewalDate + ")], CancelStatus[db(" + findSubscriptionInfo?.CancelStatus + "),server(" + findServerSubscriptionUser.CancelStatus + ")]");
									// Other types count as synced when a renewal date appeared or
									// the cancel status differs, with the server entry subscribed.
									// This branch clears isNeedCheckSubscribe instead of setting
									// serverSyncType, so no content sync follows.
									if ((findServerSubscriptionUser.RenewalDate != "" && findSubscriptionInfo?.RenewalDate == "")
										|| (findServerSubscriptionUser.CancelStatus != findSubscriptionInfo?.CancelStatus))
									{
										if (findServerSubscriptionUser.IsSubscribed == "Yes")
										{
											isNeedCheckSubscribe = false;
											break;
										}
									}
								}

								ArtLog.E($"[{type}] Subscribe information has not been synced to the server yet.");
							}

							await Task.Delay(1000);
							ret = await subscriptionUserList.RequestSyncServerDataAsync();
						}

						// Fetched after polling whether or not the change was seen, and handed on
						// whatever the request returned.
						ServerGetDeviceSubscriptionStatus deviceSubscriptionStatus = new ServerGetDeviceSubscriptionStatus();
						await deviceSubscriptionStatus.RequestSyncServerDataAsync();
						DataManager.Instance.RequestCommand(new DataCompleteSyncDeviceSubsciptionStatusCommand(deviceSubscriptionStatus));
						if (isNeedCheckCoupon)
						{
							List<Coupon> couponInfoList;
							if (DBControl.Instance.GetCoupon(out couponInfoList))
							{
								if (couponInfoList.Count > 0)
								{
									ArtLog.I($"[coupon] {isNeedCheckCoupon},  {ID} ");

									// Only a locally assigned coupon tied to this subscription ID
									// is tracked.
									Coupon findCouponInfo = couponInfoList.Find(x => x.SubscriptionID == ID && x.IsAssignedState());
								
									if (findCouponInfo != null)
									{
										ArtLog.I("[coupon] " + findCouponInfo.ID + ",  " + ID + ", " + findCouponInfo.State + " ");

										ServerGetCouponDetails getCoupons = new ServerGetCouponDetails();

										// Up to 10 tries; a failed request retries at once without
										// delay. The coupon counts as updated when the server no
										// longer lists the same IssueID and ID pair, or lists it
										// with another state; an empty server list also ends
										// polling. If ten tries pass unchanged, no coupon command
										// is sent.
										for (int i = 0; i < 10; i++)
										{
											if (await getCoupons.RequestSyncServerDataAsync())
											{
												int listCount = getCoupons.CouponList.Count;

												ArtLog.I($"[coupon] couponListCount({listCount})");

												if (listCount > 0)
												{
													var listItem = getCoupons.CouponList?.Find(x => x.IssueID == findCouponInfo.IssueID && x.ID == findCouponInfo.ID);
													// Only the first server entry is logged, as a sample
													// next to the tracked coupon.
													ArtLog.E($"[coupon] couponListCount({listCount}), ({getCoupons.CouponList[0]?.IssueID} == {findCouponInfo.IssueID}), ({getCoupons.CouponList[0]?.ID} == {findCouponInfo.ID}), ({getCoupons.CouponList[0]?.State} == {findCouponInfo.State})");
													if (listItem == null || listItem.State != findCouponInfo.State)
													{
														ArtLog.E("[coupon] break! findCoupon : IssueID(" + listItem?.IssueID + "),ID(" + listItem?.ID + "), State(" + listItem?.State + ")");
														DataManager.Instance.RequestCommand(new DataCompleteSyncCouponCommand(getCoupons, getCoupons.UpdateDate, false));
														break;
													}
													else
													{
														ArtLog.I("[coupon] Delay 1000");
														await Task.Delay(1000);
													}
												}
												else
												{
													ArtLog.E("[coupon] couponListCount <= 0");
													DataManager.Instance.RequestCommand(new DataCompleteSyncCouponCommand(getCoupons, getCoupons.UpdateDate, false));
													break;
												}
											}
										}
										getCoupons = null;
									}
									findCouponInfo = null;
								}
							}
						}
					}

					// The reset flag stays set if the reset failed or the fetched data doesn't
					// confirm it, so a later run tries again.
					if (autoFreeTrialResetResponse != null && ServerManager.Instance.CheckValidAutoFreeTrialStatus(subscriptionUserList.SubscriptionUserData))
					{
						ArtLog.I("reset success");
						StorageControl.Instance.RemoveResetFlag();
					}
				}
				catch (Exception e)
				{
					ArtLog.E(e.ToString());
				}
			}).Wait();

			ArtLog.E(ret+"");
			// On a successful final fetch the list goes to the data side with OnUpdated as
			// callback, and OnUpdated does the unlock; on failure the unlock happens here.
			if (ret)
			{
				ArtLog.E("DataCompleteSyncSubscriptionUserListCommand");
				DataManager.Instance.RequestCommand(new DataCompleteSyncSubscriptionUserListCommand(subscriptionUserList, DataCompleteSyncSubscriptionUserListCommand.Type.SubscriptionStatusChange), OnUpdated);
			}
			else
			{
				ArtLog.E("UnlockToCallHandler-");
				ServerManager.Instance.UnlockToCallHandler(this);
			}

            // Only the cancel and subscription branches set serverSyncType.
            if (serverSyncType != ServerSyncType.None)
            {
                bool dbArtStoreSupport = false;
                string dbArtStoreSupportValue;
                // Art store support is true only when the stored value is exactly "true"; a
                // missing or other value gives false.
                if (DBControl.Instance.GetBasicInfoValue(out dbArtStoreSupportValue, "ArtStoreSupport"))
                {
                    if (dbArtStoreSupportValue == "true")
                    {
                        dbArtStoreSupport = true;
                    }
                }
                bool isArtStoreSupport = dbArtStoreSupport;

                ArtLog.E($"ret({ret}),type({type}),serverSyncType({serverSyncType}), dbArtStoreSupport({dbArtStoreSupportValue}), isArtStoreSupport({isArtStoreSupport})");
                ServerManager.Instance.RequestCommand(new ServerSyncContentDataCommand(serverSyncType, null, null, isArtStoreSupport));
            }

            ArtLog.E("Execute-");
		}

		/// <summary>
		/// Stores a non-null state, forwards any mobile message, and broadcasts a successful
		/// checkout finish when an ID is set. It then releases the handler lock taken in Execute.
		/// </summary>
		private void OnUpdated(object state)
		{
			ArtLog.I("OnUpdated");

			if (state != null)
			{
				State = state;
			}

			if (string.IsNullOrEmpty(mobileMessage) == false)
			{
				ArtLog.E("mobileMessage: " + mobileMessage);
				IoTServerControl.Instance.Send(mobileMessage);
			}

			if (string.IsNullOrEmpty(ID) == false)
			{
				IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSubscriptionCheckoutFinished(ID, "SUCCESS"));
			}

			ArtLog.E("UnlockToCallHandler-");
			ServerManager.Instance.UnlockToCallHandler(this);
		}

		internal ServerSyncSubscriptionUserListCommand(bool isNeedCheckSubscribe, string ID, SubsciptionType type, bool isNeedCheckCoupon, string usedCouponID)
		{
			this.isNeedCheckSubscribe = isNeedCheckSubscribe;
			this.ID = ID;
			this.isNeedCheckCoupon = isNeedCheckCoupon;
			this.usedCouponID = usedCouponID;
			this.type = type;
		}

		public override string ToString()
		{
			return "ServerSyncSubscriptionUserListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Not readonly because the generic polling branch clears it.
		/// </summary>
		private bool isNeedCheckSubscribe = false;
		private readonly string ID;
		private readonly bool isNeedCheckCoupon = false;
		private readonly SubsciptionType type;
		private readonly string mobileMessage = string.Empty;
		private readonly string usedCouponID = string.Empty;
	}
}
