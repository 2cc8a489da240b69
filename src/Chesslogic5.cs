/*
 * Keeps the rules state of a 5x5 Go-style board in static fields shared by every screen: i_Chess
 * holds -1 for empty, 0 for black and 1 for white, and i_Qi holds each stone's own count of empty
 * orthogonal neighbours, rebuilt by countQi after every board change. A move runs putChess (place
 * the stone and flip the turn), then checkTiZi (remove opposing groups left without liberties,
 * found through recursionTiZi and collected in list_TempTiZi), then recordChessManual (store the
 * move and undo it through cancelChess if it repeats a single-stone ko capture). Positions are
 * flat indices 0 to 24 converted by index1To2 and index2To1, and i_Mode picks which screen mirrors
 * removals and restorations. Row and column liberty sums are compared with the goal arrays for
 * puzzle checks.
 */
using UnityEngine;
using System.Collections.Generic;
public class  Chesslogic5 {

	/// <summary>
	/// Target liberty sums indexed by row number for black stones: compareQiAndGoal tests
	/// i_BlackRowGoal[r] against the summed i_Qi of black stones in row r. The other three arrays
	/// do the same for black columns and for white rows and columns.
	/// </summary>
	public static int[] i_BlackRowGoal = new int[5];
	public static int[] i_BlackColGoal = new int[5];
	public static int[] i_WhiteRowGoal = new int[5];
	public static int[] i_WhiteColGoal = new int[5];

	/// <summary>
	/// True when black is next to move; putChess flips it after each placement, and putChessFailed
	/// and cancel_UpChess set it back.
	/// </summary>
	public static bool b_BlackOrWhite = true;//是否为黑子

	public static int[,] i_Chess = new int[5,5] ;//记录所有交叉点的子
	public static int[,] i_Qi = new int[5,5] ;//记录所有交叉点子中的气
	public static int[,] i_QiPath = new int[5,5] ;//记录提子算气过程中走过的子（避免回头重计气数）

	public static List<int> list_TiZi = new List<int>();//记录提子（重置为已走过的子）信息的List
	/// <summary>
	/// One RecordChess per recorded move (stone value, position, captured positions); isJieZheng
	/// compares the last two entries and cancelChess pops the last one.
	/// </summary>
	public static List<RecordChess> list_RecordChess = new List<RecordChess>();
	public static List<int> list_TempTiZi = new List<int>();//临时记录一颗子产生的所有提子（一颗子产生一个含自身位置的该List的赋值新对象）

	/// <summary>
	/// Selects which screen's upChess/downChess is called when stones are removed or restored: 1
	/// SinglePlay5, 2 SingleAnswer5, 3 MakeResult, 4 CustomizePlay5, 5 CustomizeAnswer.
	/// </summary>
	public static int i_Mode;
	/// <summary>
	/// Decremented by putChess for each stone of that color placed, and incremented when
	/// putChessFailed or cancel_UpChess takes one back.
	/// </summary>
	public static int i_Black;
	public static int i_White;

	public Chesslogic5(){
	}

	/// <summary>
	/// Empties the board, zeroes all liberties and drops move records and pending captures; the
	/// turn, counters, goals and i_QiPath keep their values.
	/// </summary>
	public static void init(){//初始化对弈环境
		list_RecordChess.Clear();
		list_TempTiZi.Clear();
		for(int i=0; i<5 ;i++)
			for(int j=0; j<5 ;j++){
				i_Chess[i,j] = -1;
				i_Qi[i,j] = 0;
			}
	}
	/// <summary>
	/// Places a stone of the given color directly, without changing the turn or counters and
	/// without checking captures; SingleAnswer5 uses it to lay out a level's starting stones.
	/// </summary>
	public static void initPosition(bool temp_BlackOrWhite,int temp_Position){//初始化子
		int x,y;
		index1To2(temp_Position,out x,out y);
		if(temp_BlackOrWhite) i_Chess[x,y] = 0;//黑子用0表示
		else i_Chess[x,y] = 1;//白子用1表示

		countQi();//每走一步（落完一子并提子）都必须重新计算气数
	}
	public static void putChess(int temp_Position){//实际落子处理过程
		int x,y;
		index1To2(temp_Position,out x,out y);
		if(b_BlackOrWhite){//是（待落的）黑子
			i_Chess[x,y] = 0;//黑子用0表示
			b_BlackOrWhite = false;//下一次是（待落的）白子
			i_Black--;
		}
		else{
			i_Chess[x,y] = 1;//白子用1表示
			b_BlackOrWhite = true;//下一次是（待落的）黑子
			i_White--;
		}
			
		countQi();//每走一步（落完一子并提子）都必须重新计算气数
	}
	/// <summary>
	/// Because putChess has already flipped the turn, b_BlackOrWhite being true here means the
	/// stone being removed was white: e.g. after white plays at 12 black is to move, so point 12 is
	/// cleared, white is set to move again and i_White goes back up by one.
	/// </summary>
	public static void putChessFailed(int temp_Position){//落子无气时recover到之前任务（选择有气的点位）
		int x,y;
		index1To2(temp_Position,out x,out y);
		if(b_BlackOrWhite){//是（待落的）黑子
			i_Chess[x,y] = -1;
			b_BlackOrWhite = false;//返回之前选择是（待落的）白子
			i_White++;
		}
		else{
			i_Chess[x,y] = -1;
			b_BlackOrWhite = true;//返回之前选择是（待落的）黑子
			i_Black++;
		}
		countQi();
	}
	//判断是否是提子手筋，是返回false，否放回true
	public static bool isNoHand(int temp_Position){
		list_TiZi.Clear();//每下一子都必须是提子信息List初始化（为空）
		int x,y;
		index1To2(temp_Position,out x,out y);
		//有气返回false
		if(recursionTiZi(x,y) != 0)
			return false;
		return true;
	}
	/// <summary>
	/// Counts each stone's empty neighbours up, down, left and right, skipping sides off the board;
	/// empty points get 0. E.g. a corner stone at (0,0) with both neighbours empty gets 2. These
	/// are per-stone counts, so group liberties come from recursionTiZi.
	/// </summary>
	static void countQi(){//计算气数
		for(int i=0; i<5; i++)
			for(int j=0; j<5; j++){
				int temp = 0;//记录气数
				if(i_Chess[i,j] != -1){//该点位有子，向四个方向计算气数
					if(i-1>-1)
						if(i_Chess[i-1,j] == -1)
							temp++;
					if(i+1<5)
						if(i_Chess[i+1,j] == -1)
							temp++;
					if(j-1>-1)
						if(i_Chess[i,j-1] == -1)
							temp++;
					if(j+1<5)
						if(i_Chess[i,j+1] == -1)
							temp++;
				}
				i_Qi[i,j] = temp;
			}
	}
	/// <summary>
	/// Sums i_Qi over the stones of the given color in row temp_Count (temp_RowOrCol true, first
	/// array index) or in column temp_Count, and returns whether that sum equals the matching goal
	/// entry; just one of the four branches runs. An empty point beside two such stones counts once
	/// for each. E.g. black stones in row 0 with 1 and 3 liberties give 4, true if
	/// i_BlackRowGoal[0] is 4.
	/// </summary>
	public static bool compareQiAndGoal(bool temp_BlackOrWhite,bool temp_RowOrCol,int temp_Count){
		int temp = 0;
		bool b = false;
		if(temp_BlackOrWhite && temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[temp_Count,i] == 0)
					temp += i_Qi[temp_Count,i];
			}
			if(temp == i_BlackRowGoal[temp_Count])
				b = true;
		}
		if(temp_BlackOrWhite && !temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[i,temp_Count] == 0)
					temp += i_Qi[i,temp_Count];
			}
			if(temp == i_BlackColGoal[temp_Count])
				b = true;
		}
		if(!temp_BlackOrWhite && temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[temp_Count,i] == 1)
					temp += i_Qi[temp_Count,i];
			}
			if(temp == i_WhiteRowGoal[temp_Count])
				b = true;
		}
		if(!temp_BlackOrWhite && !temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[i,temp_Count] == 1)
					temp += i_Qi[i,temp_Count];
			}
			if(temp == i_WhiteColGoal[temp_Count])
				b = true;
		}
		return b;
	}
	//单颗子提子
	public static bool checkTiZi(int temp_Position){
		bool b = false;
		int x,y;
		index1To2(temp_Position,out x,out y);
		//计算落子点画左右判断是否需要进行之后的提子操作，需则在list_TiZi记录要提的子，并重置为已走过的子（减少计算量）
		for(int i=0; i<5 ;i++)
			for(int j=0; j<5 ;j++)
				i_QiPath[i,j] = 0;
		list_TiZi.Clear();
		if(x-1 >= 0 && ((i_Chess[x,y] == 0 && i_Chess[x-1,y] == 1) || (i_Chess[x,y] == 1 && i_Chess[x-1,y] == 0))){
			int temp = recursionTiZi(x-1,y);
			if(temp == 0){
				foreach(int i in list_TiZi){
					int x1,y1;
					index1To2(i,out x1,out y1);
					i_Chess[x1,y1] = -1;
					if(i_Mode == 1)
						SinglePlay5.upChess(i);
					else if(i_Mode == 2)
						SingleAnswer5.upChess(i);
					else if(i_Mode == 3)
						MakeResult.upChess(i);
					else if(i_Mode == 4)
						CustomizePlay5.upChess(i);
					else if(i_Mode == 5)
						CustomizeAnswer.upChess(i);
					list_TempTiZi.Add(i);
				}
				b = true;
			}
		}
		// Recomputed after each direction so the next group checked sees liberties opened by
		// stones just removed; a neighbour that belonged to a removed group is now empty and fails
		// the color test.
		countQi();
		//计算落子点画上下判断是否需要进行之后的提子操作，需则在list_TiZi记录要提的子，并重置为已走过的子
		for(int i=0; i<5 ;i++)
			for(int j=0; j<5 ;j++)
				i_QiPath[i,j] = 0;
		list_TiZi.Clear();
		if(x+1 < 5 && ((i_Chess[x,y] == 0 && i_Chess[x+1,y] == 1) || (i_Chess[x,y] == 1 && i_Chess[x+1,y] == 0))){
			int temp = recursionTiZi(x+1,y);
			if(temp == 0){
				foreach(int i in list_TiZi){
					int x1,y1;
					index1To2(i,out x1,out y1);
					i_Chess[x1,y1] = -1;
					if(i_Mode == 1)
						SinglePlay5.upChess(i);
					else if(i_Mode == 2)
						SingleAnswer5.upChess(i);
					else if(i_Mode == 3)
						MakeResult.upChess(i);
					else if(i_Mode == 4)
						CustomizePlay5.upChess(i);
					else if(i_Mode == 5)
						CustomizeAnswer.upChess(i);
					list_TempTiZi.Add(i);
				}
				b = true;
			}
		}
		countQi();
		//计算落子点画下上判断是否需要进行之后的提子操作，需则在list_TiZi记录要提的子，并重置为已走过的子
		for(int i=0; i<5 ;i++)
			for(int j=0; j<5 ;j++)
				i_QiPath[i,j] = 0;
		list_TiZi.Clear();
		if(y-1 >= 0 && ((i_Chess[x,y] == 0 && i_Chess[x,y-1] == 1) || (i_Chess[x,y] == 1 && i_Chess[x,y-1] == 0))){
			int temp = recursionTiZi(x,y-1);
			if(temp == 0){
				foreach(int i in list_TiZi){
					int x1,y1;
					index1To2(i,out x1,out y1);
					i_Chess[x1,y1] = -1;
					if(i_Mode == 1)
						SinglePlay5.upChess(i);
					else if(i_Mode == 2)
						SingleAnswer5.upChess(i);
					else if(i_Mode == 3)
						MakeResult.upChess(i);
					else if(i_Mode == 4)
						CustomizePlay5.upChess(i);
					else if(i_Mode == 5)
						CustomizeAnswer.upChess(i);
					list_TempTiZi.Add(i);
				}
				b = true;
			}
		}
		countQi();
		//计算落子点画右左判断是否需要进行之后的提子操作，需则在list_TiZi记录要提的子，并重置为已走过的子
		for(int i=0; i<5 ;i++)
			for(int j=0; j<5 ;j++)
				i_QiPath[i,j] = 0;
		list_TiZi.Clear();
		if(y+1 < 5 && ((i_Chess[x,y] == 0 && i_Chess[x,y+1] == 1) || (i_Chess[x,y] == 1 && i_Chess[x,y+1] == 0))){
			int temp = recursionTiZi(x,y+1);
			if(temp == 0){
				foreach(int i in list_TiZi){
					int x1,y1;
					index1To2(i,out x1,out y1);
					i_Chess[x1,y1] = -1;
					if(i_Mode == 1)
						SinglePlay5.upChess(i);
					else if(i_Mode == 2)
						SingleAnswer5.upChess(i);
					else if(i_Mode == 3)
						MakeResult.upChess(i);
					else if(i_Mode == 4)
						CustomizePlay5.upChess(i);
					else if(i_Mode == 5)
						CustomizeAnswer.upChess(i);
					list_TempTiZi.Add(i);
				}
				b = true;
			}
		}
		countQi();

		list_TiZi.Clear();
		return b;
	}
	//递归记录提子信息并返回气数（为0则无气，需要提子）
	static int recursionTiZi(int x , int y){
		int qi_sum = 0;
		i_QiPath[x,y] = 1;//走过的子均赋值为1
		// A stone with any liberty ends this branch and returns its count without joining
		// list_TiZi, so the total is 0 only when no reached stone has a liberty, and only then
		// does list_TiZi hold the whole group.
		if(i_Qi[x,y] != 0)//判断该子是否有气，有气依然返回气数
			return i_Qi[x,y];
		list_TiZi.Add(index2To1(x,y));//记录提子的子
		// Only unvisited same-color neighbours are followed; the i_QiPath marks stop a stone from
		// being counted twice in one walk.
		if(x-1>=0 && i_Chess[x-1,y] == i_Chess[x,y] && i_QiPath[x-1,y] == 0)//判断四个方向
			qi_sum += recursionTiZi(x-1,y);
		if(x+1<5 && i_Chess[x+1,y] == i_Chess[x,y] && i_QiPath[x+1,y] == 0)
			qi_sum += recursionTiZi(x+1,y);
		if(y-1>=0 && i_Chess[x,y-1] == i_Chess[x,y] && i_QiPath[x,y-1] == 0)
			qi_sum += recursionTiZi(x,y-1);
		if(y+1<5 && i_Chess[x,y+1] == i_Chess[x,y] && i_QiPath[x,y+1] == 0)
			qi_sum += recursionTiZi(x,y+1);
		return qi_sum;
	}
	//记录对弈残余的棋谱
	public static void recordChessManual(int temp_Position){
		int x,y;
		index1To2(temp_Position,out x,out y);
		int chess = i_Chess[x,y];
		RecordChess rc = new RecordChess(chess,temp_Position,list_TempTiZi);
		list_RecordChess.Add(rc);
		list_TempTiZi.Clear();
		if(isJieZheng())
			cancelChess();
		else{
			new Audio().ChessPlay();
		}
	}
	//自动撤回打劫（劫争）情况
	public static void cancelChess(){
		if(list_RecordChess.Count > 0){
			int temp_Chess = list_RecordChess[list_RecordChess.Count-1].getChess();
			int temp_Position;
			bool temp_BlackOrWhite;
			if(temp_Chess == 0)
				temp_BlackOrWhite = true;
			else
				temp_BlackOrWhite = false;
			temp_Position = list_RecordChess[list_RecordChess.Count-1].getChessPosition();
			if(i_Mode == 1)
				SinglePlay5.upChess(temp_Position);
			else if(i_Mode == 3)
				MakeResult.upChess(temp_Position);
			else if(i_Mode == 4)
				CustomizePlay5.upChess(temp_Position);
			cancel_UpChess(temp_Position,temp_BlackOrWhite);

			List<int> temp_List = list_RecordChess[list_RecordChess.Count-1].getTiZiPosition();
			if(temp_List.Count > 0)
				foreach(int i in temp_List){
					if(i_Mode == 1)
						SinglePlay5.downChess(i,!temp_BlackOrWhite);
					else if(i_Mode == 3)
						MakeResult.downChess(i,!temp_BlackOrWhite);
					else if(i_Mode == 4)
						CustomizePlay5.downChess(i,!temp_BlackOrWhite);
					cancel_DownChess(i,!temp_BlackOrWhite);
				}
			list_RecordChess.RemoveAt(list_RecordChess.Count-1);
		}
	}
	//自动撤回打劫（劫争）情况下已落的子撤回到指定位置
	static void cancel_UpChess(int temp_Position,bool BlackOrWhite){
		int x,y;
		index1To2(temp_Position,out x,out y);
		if(BlackOrWhite){//黑子用0表示
			i_Chess[x,y] = -1;//至于可能会记录其他被提的子，不需要管，因为只有黑白子才会计算气数进行交互计算
			//但是b_BlackOrWhite最终要赋值为黑色选子（黑子下）
			b_BlackOrWhite = true;
			i_Black++;
		}
		else{//白子用1表示
			i_Chess[x,y] = -1;
			//但是b_BlackOrWhite最终要赋值为白色选子（白子下）
			b_BlackOrWhite = false;
			i_White++;
		}
		countQi();
	}
	//自动撤回打劫（劫争）情况下已提的子赋值回去
	static void cancel_DownChess(int temp_Position,bool BlackOrWhite){
		int x,y;
		index1To2(temp_Position,out x,out y);
		if(BlackOrWhite)//黑子用0表示
			i_Chess[x,y] = 0;
		else//白子用1表示
			i_Chess[x,y] = 1;
		countQi();
	}
	//判断是否已达到劫争条件（可能达到劫争条件，不是一定满足）：上一个值等于上上个值，上上个值等于上个值
	static bool isJieZheng(){
		int temp_Count = list_RecordChess.Count;
		if(temp_Count >= 2){
			if(list_RecordChess[temp_Count-1].getTiZiPosition().Count == 1 && list_RecordChess[temp_Count-2].getTiZiPosition().Count == 1)
				if(list_RecordChess[temp_Count-1].getTiZiPosition()[0] == list_RecordChess[temp_Count-2].getChessPosition() && list_RecordChess[temp_Count-2].getTiZiPosition()[0] == list_RecordChess[temp_Count-1].getChessPosition())
					return true;
		}
		return false;
	}
	public static bool putBlackOrWhite(){
		return b_BlackOrWhite;
	}
	//一维数组到二维数组的转换方法
	static void index1To2(int i , out int x , out int y){
		x = i / 5;
		y = i % 5;
	}
	//二维数组到一维数组的转换方法
	static int index2To1(int x , int y){
		int i;
		i = x * 5 + y;
		return i;
	}
	/// <summary>
	/// Clears the point without touching the turn or the counters.
	/// </summary>
	public static void deleteChess(int temp_Position){//选子时，a不可选状态，进行删子处理
		int x,y;
		index1To2(temp_Position,out x,out y);
		i_Chess[x,y] = -1;
		countQi();//每走一步（删除一子）都必须重新计算气数
	}
	/// <summary>
	/// Walks from each stone with fresh marks (empty points marked visited, so the walks only cover
	/// stones), then reports true if any group has zero liberties.
	/// </summary>
	public static bool hasDeath(){//判断是否剩下无气死子
		for(int k=0; k<25 ;k++){
			//先记录剩下子的位置（每次计算前重新记录）
			for(int i=0; i<5 ;i++)
				for(int j=0; j<5 ;j++)
					if(i_Chess[i,j] == -1)
						i_QiPath[i,j] = 1;
					else
						i_QiPath[i,j] = 0;
			//再计算该子所在块的气数，所有子均有气则不含有无气棋子，否则含有无气棋子
			if(i_QiPath[k/5,k%5] == 0 && recursionTiZi(k/5,k%5) == 0)
				return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the same per-stone liberty sum that compareQiAndGoal tests, for the given color and
	/// for row (temp_RowOrCol true) or column temp_Count.
	/// </summary>
	public static int computeQi(bool temp_BlackOrWhite,bool temp_RowOrCol,int temp_Count){
		int temp = 0;
		if(temp_BlackOrWhite && temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[temp_Count,i] == 0)
					temp += i_Qi[temp_Count,i];
			}
		}
		if(temp_BlackOrWhite && !temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[i,temp_Count] == 0)
					temp += i_Qi[i,temp_Count];
			}
		}
		if(!temp_BlackOrWhite && temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[temp_Count,i] == 1)
					temp += i_Qi[temp_Count,i];
			}
		}
		if(!temp_BlackOrWhite && !temp_RowOrCol){
			for(int i=0; i<5; i++){
				if(i_Chess[i,temp_Count] == 1)
					temp += i_Qi[i,temp_Count];
			}
		}
		return temp;
	}
}
