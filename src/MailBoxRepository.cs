/*
 * Adapts the mail box repository interface to ServerProxy mail calls. Each call forwards its
 * reward or completion to the caller's callback only on Result.SUCCESS; on failure the callback is
 * never invoked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailBoxRepository : IMailBoxRepository {
	public MailBoxRepository () {
	
	}

	public List<MailInfo> GetMailInfoData()
	{
		// Returns a new empty list; no mail data is read here.
		var dicData = new List<MailInfo>();

		return dicData;
	}

	public void SendClainMail(string mailID, Action<List<ItemGroup>> act) 
	{
		ServerProxy.mailClaim(mailID, (result, reward) => {
			if(result == Result.SUCCESS){
				if(act != null) { act(reward); }
			}
		});
	}

	public void SendDeleteMail(string mailID, Action act)
	{
		ServerProxy.mailDelete(mailID, (result) => {
			if(result == Result.SUCCESS){
				if(act != null) { act(); }
			}
		});
	}

	public void SendClainAll(Action<List<ItemGroup>> act)
	{
		ServerProxy.mailClaimAll ((result, reward) => {
			if(result == Result.SUCCESS){
				if(act != null) { act(reward); }
			}
		});
	}
}
