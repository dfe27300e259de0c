/*
 * Response to the login PATCH: balances, save data, ad-unlock date and login-bonus fields. Exec
 * fills it by JSON deserialization and passes it on only when result is 200.
 */
using System.Collections.Generic;//Public抜きの初回呼び出し用使用

namespace AppServer
{
    public class BBMUserLogin : BBMBase
    {
        public int ruby_paid_num;   // 有償ルビー
        public int ruby_free_num;   // 無償ルビー
        public int gold_num;        // ゴールド
        public string savedata;     //キャラクターデータ
        public string adunlock_date;//広告解除期間
        public string preregist_bonus;
        public int login_bonus_gold_num;    //ログインボーナスで得られるゴールド
        public int login_bonus_day_count;   //ログインボーナスで獲得した日数
        public string login_bonus_base_date;    //ログインボーナス基準日
        public string login_bonus_end_date;     //ログインボーナス終了日

    }
}
