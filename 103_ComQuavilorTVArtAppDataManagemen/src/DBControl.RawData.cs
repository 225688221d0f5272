/*
 * Stores and reads server JSON and SQLite blobs for categories, contents, coupons, tag details and
 * other named raw-data entries. SetRawData picks an UPDATE for a per-item row or an upsert on a
 * named RawData row. It hands the SQL and the payload to ExecuteDBRawData, which binds the text as
 * UTF-8 bytes. The tag and coupon readers fetch the stored JSON through Instance.GetRawData, parse
 * it with Newtonsoft and report failure through a false return instead of throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Transactions;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal partial class DBControl
	{
		/// <summary>
		/// Quotes a value for direct SQL concatenation by doubling each single quote, so O'Neil
		/// becomes 'O''Neil'; null becomes the empty literal ''.
		/// </summary>
		private static string ToSqlTextLiteral (string value)
		{
			return "'" + (value ?? string.Empty).Replace ("'", "''") + "'";
		}
		
		/// <summary>
		/// ID가 null이면, RawData는 name만으로 결정된다.
		/// </summary>
		/// <returns><c>true</c>, if raw data was set, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		/// <param name="rawData">Raw data.</param>
		/// <param name="ID">I.</param>
		internal bool SetRawData(RawDataType type, string rawData, string ID = null)
		{
			try{
				// Empty input is only logged; execution continues and ExecuteDBRawData then binds
				// a null value.
				if(string.IsNullOrEmpty (rawData))
				{
					ArtLog.E(string.Format("rawData  string is null ! reset :{0}" , type));
				}
				
				// 이하는 category / Content/ autoffreetrial만
				Dictionary<RawDataType, string> itemUpdateCommandDic = new Dictionary<RawDataType, string>
				{
					//  ID에 타입에 맞는 ID를 넣으면 됨! (contentID , categoryID , etc..)
					{RawDataType.ContentList, ("UPDATE Category SET RawData = ? WHERE CategoryID = " + ToSqlTextLiteral (ID) + " ;" )},
					{RawDataType.Content, ("UPDATE Content SET RawData = ? WHERE ContentID = " + ToSqlTextLiteral (ID) + " ;")},
					{RawDataType.AutoFreeTrialMessageItem, ("UPDATE AutoFreetrialMessage SET MessageData = ? WHERE MessageType = " + ToSqlTextLiteral (ID) + " ;")}	
							
				};
				
				string sql;
				// ContentList, Content and AutoFreeTrialMessageItem write into a row keyed by ID;
				// for these types a null ID is quoted as '' and matches only rows whose key is
				// empty text.
				if(itemUpdateCommandDic.TryGetValue (type, out sql)) // content /category
				{
					ArtLog.I(sql);
					return ExecuteDBRawData (sql,  rawData);
				}
				else // 인터넷으로부터 받은 jsonString 을 그대로 저장 해놔야함/
				{
					string rawKeyName;
				
					// 마이태그/ 찜목록 /콘텐츠리스팅버전정보/서버에서 받은 베이직정보
					if(rawKeyNameDic.TryGetValue (type, out rawKeyName))
					{
						// The INSERT creates the named row only when it is absent, and the UPDATE
						// then writes the payload through the single bound parameter. After this,
						// the name has exactly one row holding the new data. A type found in
						// neither dictionary falls through to return false.
						string rawDataCommand = "INSERT INTO RawData(Name, Data) "	+"SELECT \"" + rawKeyName  + "\", \" ? \" "+
								"WHERE NOT EXISTS (SELECT * FROM RawData " +
								" WHERE Name=\"" + rawKeyName + "\"); "	+
								"UPDATE RawData SET Data = ? WHERE Name = \"" + rawKeyName + "\" ;";
						ArtLog.I(rawDataCommand);
						return ExecuteDBRawData (rawDataCommand, rawData);
					}
				}

				
			}
			catch(Exception ex)
			{
				// Exceptions rethrown by ExecuteDBRawData end here, so callers see false rather
				// than an exception.
				ArtLog.E("error : " + ex.ToString() );
			}
			return false;
		}
		
		
		private bool ExecuteDBRawData (string commandText, string rawData)
		{
			try
			
			{
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
					if(string.IsNullOrEmpty (rawData))
					{
						ArtLog.E("rawData is null!");
					}
					// The payload is bound as a Binary blob of its UTF-8 bytes;
					// GetBLOBValueByCommand reverses this when reading.
					byte[] rawBytes = string.IsNullOrEmpty(rawData)? null : Encoding.UTF8.GetBytes (rawData);
					var testParameter = new SqliteParameter (DbType.Binary)
					{
						Value = rawBytes
					};
					
					command.Parameters.Add (testParameter);
					int nUpdate = command.ExecuteNonQuery ();
					ArtLog.I(string.Format("nUpdate: {0}" , nUpdate));
				}

				}
				
			
			catch (Exception ex)
			{
				
				ArtLog.E(ex.ToString () );
				// Rethrows after logging, so success is reported only when ExecuteNonQuery
				// completes, even if it changed zero rows.
				throw ex;
			}
			return true;
		}
		
		
		private bool GetBLOBValueByCommand(out string value, string keyName, string commandText)
		{
			// With no matching row the method still returns true and leaves value empty, so
			// callers must check for an empty string too.
			value = string.Empty;
			try
			{
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
					using (SqliteDataReader reader = command.ExecuteReader ())
					{
						if (reader.Read ())
						{
							// A NULL column fails this cast, and the catch turns that into false.
							var rawData = (byte[])reader[keyName];
							value = Encoding.UTF8.GetString (rawData);
							return true;
						}
					}
				}
			} catch (Exception e) {
				ArtLog.E(e.ToString ());
				return false;
			}
			
			return true;
		}
		
		
		//제품명 목록
		internal bool GetTagDetailList (out JObject tagParseObject, out List<TagDetail> list)
		{
			try
			{
				string serverData;
				//1013 taglist-> tagDetail로 변경: 준비방식 변경.
				if(Instance.GetRawData (out serverData, "tagDetail") && !string.IsNullOrEmpty( serverData))
				{
					tagParseObject = JObject.Parse(serverData);


					// A missing RSP object makes the second indexer run on null; the exception is
					// caught and the method returns false.
					string myTagListString = tagParseObject[ServerDefine.DataKey.RSP][ServerDefine.DataKey.TagDetail.List]?.ToString ();
					if(!string.IsNullOrEmpty(myTagListString))
					{
						list = JsonConvert.DeserializeObject<List<TagDetail>>(myTagListString);
						return true;
					}
				}
			}
			catch (Exception e)
			{
				//parsing 오류나도 내비두자.
				ArtLog.E(e.ToString ());
			}
			// Both out values are null on every failure path, including a parse error after
			// tagParseObject was already set.
			tagParseObject = null;
			list = null;
			return false;
		}

		internal bool GetCategoryIDbyTag (int tag, out string categoryID)
		{
			try
			{
				JObject parseObject;
				List<TagDetail> list;
				if(GetTagDetailList (out parseObject, out list))
				{
					// Tags are compared as text, so tag 7 matches TagID "7" but not "07".
					TagDetail tagDetail = list?.Find((x)=>{ return x.TagID == tag.ToString();}) ;
					if(tagDetail != null)
					{
						categoryID = tagDetail.CategoryID;
						ArtLog.I(string.Format("tag:{0}, TagName:{1}, categoryID:{2}" , tag, tagDetail.TagName, categoryID));
						return true;
					}
				}
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString ());
			}
			categoryID = string.Empty;
			return false;
		}
		
		internal bool UpdateCouponData(ServerGetCouponDetails couponData)
		{
			string couponDataString = "";
			string couponVersion = "";
			if ( couponData != null)
			{
				couponDataString = couponData.RawData;
				couponVersion = couponData.UpdateDate;
			}
			// The coupon version is written only if the raw data write succeeds. A null coupon
			// stores empty data and an empty version.
			return SetRawData (RawDataType.Coupon, couponDataString) &&
						SetBasicInfoValue ("CouponVersion", couponVersion);
		}
		
		internal bool GetCoupon(out List <Coupon> list)
		{
			ArtLog.I("+");
			// The list is never null; if an exception occurs midway it keeps the coupons already
			// added and the method returns false.
			list = new List<Coupon>();
			string couponListString;
			if(!Instance.GetRawData(out couponListString, "coupon") || string.IsNullOrEmpty (couponListString) )
			{	
				ArtLog.E("GetRawData fail");
				return false;
			}
			
			try
			{
				// A missing coupon list key yields a null array, and the loop's null reference is
				// caught below.
				JArray couponDataArray = (JArray)JObject.Parse(couponListString)[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.CouponList];
				foreach(JToken token in couponDataArray)
				{
					string jsonString = token?.ToString ();	
					ArtLog.E(jsonString);
					Coupon coupon = JsonConvert.DeserializeObject<Coupon>(jsonString);
					if(coupon != null)
					{
						ArtLog.E( " " + coupon.IssueID + ", " + coupon.ID + "," + coupon.SubscriptionID + " , "
							+ coupon.Title + " , " + coupon.IssueID + " , " + coupon.State + ", " + coupon.NonmemberDescription + "," + coupon.MemberDescription + ", "
							+ coupon.ValidationStartDate + ", " + coupon.RedeemedStartDate + ", " + coupon.IsExpired);
						list.Add(coupon);
					}

				}
				return true;
			}
			catch(Exception e)
			{
				// Error!
				ArtLog.E(e.ToString ());
			}
			
			return false;
		}
		
		internal bool GetCouponDescription ( out string memberDescription, out string nonMemberDescription, out string renewMemberDescription)
		{
			// A key missing from RSP replaces these empty defaults with null, because ?.ToString()
			// on a null token gives null.
			memberDescription = nonMemberDescription = renewMemberDescription = string.Empty;
			string couponListString;

			if(!Instance.GetRawData(out couponListString, "coupon") || string.IsNullOrEmpty (couponListString) )
			{	
				ArtLog.E("GetRawData fail");
				return false;
			}
			
			try
			{
				JObject json = JObject.Parse(couponListString);
				nonMemberDescription = json[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.NonMemberDescription]?.ToString ();
				memberDescription = json[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.MemberDescription]?.ToString ();
				renewMemberDescription = json[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.RenewMemberDescription]?.ToString ();
				ArtLog.I("nonMemberDescription:" + nonMemberDescription + ", memberDescription:" + memberDescription + ",renewMemberDescription:" + renewMemberDescription + " ");
				
				return true;
			}
			catch(Exception e)
			{
				// Error!
				ArtLog.E(e.ToString ());
			}
			
			return false;
		}

	
	}
}
