/*
 * Data holders with only public fields: a ReturnVo wraps a list of MailVo entries, and each MailVo
 * holds its own list of ItemVo entries. Only MailVo and ItemVo are marked Serializable.
 */
using System;
using System.Collections.Generic;
public class ReturnVo
{
    public List<MailVo> mail;
    
}

[Serializable]
public class MailVo
{
    public string id;
    public string sender; 
    public String title;
    public string content;
    public String sendTime;
    public int deleteTime;
    public List<ItemVo> item;
    public string state;
}

[Serializable]
public class ItemVo
{
    public string category;
    public string targetID;
    public int amount;
    public int lv;
    public int exp;
    public int skill;
    public int breakthrough;
    public int plus;
}
