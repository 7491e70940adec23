/*
 * Fills a dropdown from LoginData.txt in the persistent data path, one option per line. A read
 * failure, such as a missing file, is logged and leaves the list empty or partly filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class LoginByTest : MonoBehaviour {
    [SerializeField]
    private Dropdown _dropDown;
    private const string _loginAccountFileName = "LoginData.txt";
    private List<string> m_loginList = new List<string>(); 

    void Awake()
    {
        InitLoginData();
        _dropDown.ClearOptions();
        _dropDown.AddOptions(m_loginList);
    }

    private void InitLoginData()
    {
        try
        {
            string strFile = Application.persistentDataPath + "/" + _loginAccountFileName;
            using (StreamReader sr = File.OpenText(strFile))
            {
                while (true)
                {
                    string strLine = sr.ReadLine();
                    if (strLine == null)
                        break;
                    // Removes each run of non-space characters followed by whitespace, keeping
                    // only the text after the last whitespace, so "id 42" becomes "42".
                    var strAccount = Regex.Replace(strLine, @"\S*\s", string.Empty);
                    m_loginList.Add(strAccount);
                }
            }
        }
        catch (Exception e)
        {
            Log.Debug("LoginView InitLoginDate, the exception is: " + e.Message);
        }        
    }
}
