using System;using System.Collections.Generic;public class ScoutListItemData : HeaderAddListItemData{public UserUnitData Data{get;private set;}public bool IsLock{get;private set;}public ScoutListItemData(UserUnitData _data,bool _isLock){this.Data = _data;this.IsLock = _isLock;}public ScoutListItemData(){
}}public class ScoutListRowData : HeaderAddListRowData{public ScoutListRowData(ScoutListTitleData _data):base(_data){
}public ScoutListRowData(List<HeaderAddListItemData> _data):base(_data){
}}public class ScoutListTitleData : HeaderAddListTitleData{public ScoutListTitleData(string spriteName,string text):base(spriteName,text){
}}
