/*
 * Serializable settings for one race level; its initializers default to 3 stars, 2 rounds, a time
 * limit of 10000 and a rank limit of 3.
 */
using System;

[Serializable]
public class DataLevel
{
    public int map_type;
    public int map_id;
    public int ai_count;
    public bool is_reverse;
    public int reward_coin;
    public int reward_expr;
    public int star_count = 3;
    public int total_round = 2;
    public int limit_time = 10000;
    public int limit_rank = 3;
}
