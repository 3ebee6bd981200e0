/*
 * Sends claim, claim-all and delete mail requests; claim callbacks receive the granted item
 * groups.
 */
using System;
using System.Collections.Generic;

public interface IMailBoxRepository
{
    void SendClainMail(string mailID, Action<List<ItemGroup>> act);
    void SendClainAll(Action<List<ItemGroup>> act);
    void SendDeleteMail(string mailID, Action act);
}
