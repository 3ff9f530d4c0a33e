/*
 * Checks the typed school name. If it passes, the name is stored, the guide counter is advanced
 * and the panel closes. An introduction is then typed out, and two seconds after it ends, guide
 * step "3" starts. Otherwise only an error message is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using SchoolMaster.Conf;
using System;

public class SchoolNamePanel : FormControl {
    public InputField nInputField;
    public Text erroTxt;
    public void InitUI(){
    }

    public void YesBtn(){
        var name = nInputField.text;
        var confManager = ConfManager.Instance;
        var erroText = "";
        // The checks run in order and each failure overwrites erroText, so only the last failing
        // check's message is shown. For example, a six-character name containing a blocked word
        // shows CreateError4, not CreateError3.
        var flag = true;
        if("" == name){
            erroText= confManager.GetShowDesc("CreateError1").Get();
            flag = false;
        }

        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
        // Plane, such as many emoji, are rejected.
        if(Regex.IsMatch(name, @"\p{Cs}")){
            erroText = confManager.GetShowDesc("CreateError2").Get();
            flag = false;
        }

        // Length counts UTF-16 code units, so at most four of them are allowed.
        if(name.Length >4){
            erroText = confManager.GetShowDesc("CreateError3").Get();
            flag = false;
        }

        string keyWord;
        if (WordManager.Instance.CheckWord(name, out keyWord)){
            erroText = string.Format(confManager.GetShowDesc("CreateError4").Get(), keyWord);
            flag = false;
        }

        if(flag){
            StageManager.Instance.School.Attr.Name.Update(name);
            StageManager.Instance.School.Guide.Value++;
            Close();
            PanelAnima.nInstace.TypingAnima(
                String.Format(confManager.GetShowDesc("IntroductionDesc").Get(), 
                name, 
                ConfManager.Instance.GetConstInt("SchoolInitMoney").ValueAddUnit(),
                ConfManager.Instance.GetConstInt("SubsidyMoney").ValueAddUnit()),
                ()=>{
                    // The next guide step starts two seconds later on the frame loop; the panel is
                    // closed by then, so PanelAnima runs the wait.
                    PanelAnima.nInstace.StartCoroutine(DelayGuide());
                });
        }else{
            erroTxt.text = erroText;
        }
    }

    IEnumerator DelayGuide(){
        yield return new WaitForSeconds(2f);
        GuideControl.Instance.StartGuide("3", null);
    }
}
